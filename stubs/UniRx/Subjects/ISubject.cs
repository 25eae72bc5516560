// Stand-in for UniRx.ISubject<T>: both an observer and an observable of T.
using System;

namespace UniRx
{
	public interface ISubject<T> : IObserver<T>, IObservable<T>
	{
	}
}

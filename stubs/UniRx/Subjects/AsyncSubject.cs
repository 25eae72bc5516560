// Stand-in for UniRx's AsyncSubject (internal here, behind Observable.Start): keeps the last value and hands it, with completion, to every observer once the source completes.
using System;
using System.Collections.Generic;

namespace UniRx
{
	/// <summary>
	/// This stub is internal and has no Value, HasValue, IsCompleted or Dispose, whereas UniRx's
	/// AsyncSubject is public and has all of them.
	/// </summary>
	internal sealed class AsyncSubject<T> : ISubject<T>
	{
		readonly object gate = new object();
		readonly List<IObserver<T>> observers = new List<IObserver<T>>();
		bool isStopped;
		bool hasValue;
		T value;
		Exception lastError;

		public void OnNext(T value)
		{
			lock (gate)
			{
				if (isStopped) return;
				hasValue = true;
				this.value = value;
			}
		}

		public void OnError(Exception error)
		{
			IObserver<T>[] current;
			lock (gate)
			{
				if (isStopped) return;
				isStopped = true;
				lastError = error;
				current = observers.ToArray();
				observers.Clear();
			}
			foreach (var o in current) o.OnError(error);
		}

		public void OnCompleted()
		{
			IObserver<T>[] current;
			lock (gate)
			{
				if (isStopped) return;
				isStopped = true;
				current = observers.ToArray();
				observers.Clear();
			}
			foreach (var o in current) Deliver(o);
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			lock (gate)
			{
				if (!isStopped)
				{
					observers.Add(observer);
					return Disposable.Create(() => { lock (gate) observers.Remove(observer); });
				}
			}
			if (lastError != null) observer.OnError(lastError);
			else Deliver(observer);
			return Disposable.Empty;
		}

		void Deliver(IObserver<T> observer)
		{
			if (hasValue) observer.OnNext(value);
			observer.OnCompleted();
		}
	}
}

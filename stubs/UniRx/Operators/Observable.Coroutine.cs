// Stand-in for UniRx.Observable.FromCoroutine (a Unity coroutine on the dispatcher) and FromMicroCoroutine (stepped each Update); disposing cancels.
using System;
using System.Collections;
using System.Threading;

namespace UniRx
{
	public static partial class Observable
	{
		// Publishes Unit and completes when the coroutine ends.
		public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine)
		{
			// This overload has no publishEveryYield option, unlike UniRx. Unit is published only
			// once, at the end.
			return FromCoroutine((CancellationToken cancellation) => coroutine());
		}

		public static IObservable<Unit> FromCoroutine(Func<CancellationToken, IEnumerator> coroutine)
		{
			return FromCoroutine<Unit>((observer, cancellation) => WrapEnumerator(coroutine(cancellation), observer, cancellation));
		}

		// The coroutine publishes through the observer; it stops when the subscription ends.
		public static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, IEnumerator> coroutine)
		{
			return FromCoroutine<T>((observer, cancellation) => WrapToCancellableEnumerator(coroutine(observer), observer, cancellation));
		}

		// The coroutine publishes through the observer and is handed a token that is cancelled when the subscription ends.
		public static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, CancellationToken, IEnumerator> coroutine)
		{
			return Create<T>(o =>
			{
				var cancel = new CancellationTokenSource();
				MainThreadDispatcher.SendStartCoroutine(coroutine(o, cancel.Token));
				return Disposable.Create(cancel.Cancel);
			});
		}

		public static IObservable<Unit> FromMicroCoroutine(Func<IEnumerator> coroutine)
		{
			// This always steps on Update; UniRx's publishEveryYield and frame-count type options
			// are absent.
			return Create<Unit>(o =>
			{
				var cancel = new CancellationTokenSource();
				MainThreadDispatcher.StartUpdateMicroCoroutine(WrapEnumerator(coroutine(), o, cancel.Token));
				return Disposable.Create(cancel.Cancel);
			});
		}

		public static IObservable<T> FromMicroCoroutine<T>(Func<IObserver<T>, IEnumerator> coroutine)
		{
			// This always steps on Update; UniRx also takes a frame-count type.
			return Create<T>(o =>
			{
				var cancel = new CancellationTokenSource();
				MainThreadDispatcher.StartUpdateMicroCoroutine(WrapToCancellableEnumerator(coroutine(o), o, cancel.Token));
				return Disposable.Create(cancel.Cancel);
			});
		}

		static IEnumerator WrapEnumerator(IEnumerator enumerator, IObserver<Unit> observer, CancellationToken cancellation)
		{
			var failed = false;
			try
			{
				while (!cancellation.IsCancellationRequested)
				{
					bool hasNext;
					try
					{
						hasNext = enumerator.MoveNext();
					}
					catch (Exception ex)
					{
						failed = true;
						observer.OnError(ex);
						break;
					}
					if (!hasNext) break;
					yield return enumerator.Current;
				}
				if (!failed && !cancellation.IsCancellationRequested)
				{
					observer.OnNext(Unit.Default);
					observer.OnCompleted();
				}
			}
			finally
			{
				var disposable = enumerator as IDisposable;
				if (disposable != null) disposable.Dispose();
			}
		}

		static IEnumerator WrapToCancellableEnumerator<T>(IEnumerator enumerator, IObserver<T> observer, CancellationToken cancellation)
		{
			try
			{
				while (!cancellation.IsCancellationRequested)
				{
					bool hasNext;
					try
					{
						hasNext = enumerator.MoveNext();
					}
					catch (Exception ex)
					{
						observer.OnError(ex);
						break;
					}
					if (!hasNext) break;
					yield return enumerator.Current;
				}
			}
			finally
			{
				var disposable = enumerator as IDisposable;
				if (disposable != null) disposable.Dispose();
			}
		}
	}
}

// Stand-in for UniRx.Observable.ObserveOnMainThread (notifications posted to the dispatcher's next Update) and SubscribeOn.
using System;

namespace UniRx
{
	public static partial class Observable
	{
		public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source)
		{
			return Create<T>(o =>
			{
				var dispatcher = MainThreadDispatcher.Instance; // taken here, on the subscribing (main) thread
				var cancel = new BooleanDisposable();
				var subscription = source.Subscribe(new AnonymousObserver<T>(
					x => dispatcher.Post(() => { if (!cancel.IsDisposed) o.OnNext(x); }),
					ex => dispatcher.Post(() => { if (!cancel.IsDisposed) o.OnError(ex); }),
					() => dispatcher.Post(() => { if (!cancel.IsDisposed) o.OnCompleted(); })));
				return Disposables.Pair(cancel, subscription);
			});
		}

		public static IObservable<T> SubscribeOn<T>(this IObservable<T> source, IScheduler scheduler)
		{
			return Create<T>(o =>
			{
				var scheduled = new SingleAssignmentDisposable();
				var serial = new SerialDisposable();
				serial.Disposable = scheduled;
				// Disposing here disposes the inner subscription on whichever thread calls
				// Dispose, whereas UniRx wraps it in a ScheduledDisposable so that disposal runs
				// on the scheduler.
				scheduled.Disposable = scheduler.Schedule(() => serial.Disposable = source.Subscribe(o));
				return serial;
			});
		}
	}
}

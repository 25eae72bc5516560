// Stand-in for UniRx.Observable's time operators on the main-thread scheduler (Time.time, checked each dispatcher Update): Timer, Interval, Timeout, ThrottleFirst.
using System;

namespace UniRx
{
	public static partial class Observable
	{
		// Publishes 0 and completes once dueTime has passed (never earlier than the next frame).
		public static IObservable<long> Timer(TimeSpan dueTime)
		{
			return Create<long>(o => MainThreadDispatcher.ScheduleDelay(dueTime, () =>
			{
				o.OnNext(0L);
				o.OnCompleted();
			}));
		}

		public static IObservable<long> Interval(TimeSpan period)
		{
			return Create<long>(o =>
			{
				var count = 0L;
				return MainThreadDispatcher.SchedulePeriodic(period, () => o.OnNext(count++));
			});
		}

		// Errors with TimeoutException when no value arrives within dueTime of the subscription or of the previous value.
		public static IObservable<T> Timeout<T>(this IObservable<T> source, TimeSpan dueTime)
		{
			return Create<T>(o =>
			{
				var timer = new SerialDisposable();
				Action arm = () => timer.Disposable = MainThreadDispatcher.ScheduleDelay(dueTime, () => o.OnError(new TimeoutException()));
				arm();
				var subscription = source.Subscribe(new AnonymousObserver<T>(x =>
				{
					timer.Disposable = Disposable.Empty;
					o.OnNext(x);
					arm();
				}, ex =>
				{
					timer.Dispose();
					o.OnError(ex);
				}, () =>
				{
					timer.Dispose();
					o.OnCompleted();
				}));
				return Disposables.Pair(timer, subscription);
			});
		}

		// Passes a value, then ignores values until dueTime has passed.
		public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan dueTime)
		{
			return Create<T>(o =>
			{
				var open = true;
				var timer = new SerialDisposable();
				var subscription = source.Subscribe(new AnonymousObserver<T>(x =>
				{
					if (!open) return;
					open = false;
					timer.Disposable = MainThreadDispatcher.ScheduleDelay(dueTime, () => open = true);
					o.OnNext(x);
				}, ex =>
				{
					timer.Dispose();
					o.OnError(ex);
				}, () =>
				{
					timer.Dispose();
					o.OnCompleted();
				}));
				return Disposables.Pair(timer, subscription);
			});
		}
	}
}

// Stand-in for UniRx.Observable's frame operators (EveryUpdate, EveryLateUpdate, TimerFrame, NextFrame, DelayFrame, ObserveEveryValueChanged, OnceApplicationQuit).
using System;
using System.Collections.Generic;

namespace UniRx
{
	public enum FrameCountType
	{
		Update
	}

	public static partial class Observable
	{
		// Publishes 0, 1, 2, ... once in every Update from the next one on.
		public static IObservable<long> EveryUpdate()
		{
			return Create<long>(o =>
			{
				var count = 0L;
				return MainThreadDispatcher.EveryFrame(false, () => o.OnNext(count++));
			});
		}

		public static IObservable<long> EveryLateUpdate()
		{
			return Create<long>(o =>
			{
				var count = 0L;
				return MainThreadDispatcher.EveryFrame(true, () => o.OnNext(count++));
			});
		}

		// Publishes 0 and completes in the Update dueTimeFrameCount frames after the subscription's frame.
		public static IObservable<long> TimerFrame(int dueTimeFrameCount)
		{
			return Create<long>(o => MainThreadDispatcher.ScheduleFrames(dueTimeFrameCount, () =>
			{
				o.OnNext(0L);
				o.OnCompleted();
			}));
		}

		public static IObservable<Unit> NextFrame(FrameCountType frameCountType)
		{
			return Create<Unit>(o => MainThreadDispatcher.ScheduleFrames(1, () =>
			{
				o.OnNext(Unit.Default);
				o.OnCompleted();
			}));
		}

		// Each value (and the completion after them) arrives frameCount frames later; errors pass at once.
		public static IObservable<T> DelayFrame<T>(this IObservable<T> source, int frameCount, FrameCountType frameCountType)
		{
			return Create<T>(o =>
			{
				var pending = new CompositeDisposable();
				Action<Action> later = action =>
				{
					IDisposable scheduled = null;
					scheduled = MainThreadDispatcher.ScheduleFrames(frameCount, () =>
					{
						pending.Remove(scheduled);
						action();
					});
					pending.Add(scheduled);
				};
				var subscription = source.Subscribe(new AnonymousObserver<T>(x => later(() => o.OnNext(x)), o.OnError, () => later(o.OnCompleted)));
				return Disposables.Pair(subscription, pending);
			});
		}

		public static IObservable<Unit> OnceApplicationQuit()
		{
			return MainThreadDispatcher.OnApplicationQuitAsObservable().First();
		}

		// Publishes the selected value at once, then in every Update in which it differs from the last one published.
		// Completes when the source is destroyed (a UnityEngine.Object) or collected (anything else, held weakly).
		public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector)
			where TSource : class
		{
			var unityObject = source as UnityEngine.Object;
			return EveryValueChanged((object)unityObject != null ? UnityTarget(source, unityObject) : WeakTarget(source), propertySelector);
		}

		static Func<TSource> UnityTarget<TSource>(TSource source, UnityEngine.Object unityObject) where TSource : class
		{
			return () => unityObject == null ? null : source;
		}

		static Func<TSource> WeakTarget<TSource>(TSource source) where TSource : class
		{
			var reference = new WeakReference(source);
			return () => reference.Target as TSource;
		}

		static IObservable<TProperty> EveryValueChanged<TSource, TProperty>(Func<TSource> target, Func<TSource, TProperty> propertySelector)
			where TSource : class
		{
			return Create<TProperty>(o =>
			{
				var comparer = EqualityComparer<TProperty>.Default;
				var first = true;
				var previous = default(TProperty);
				var cancel = new BooleanDisposable();
				Func<bool> check = () =>
				{
					var current = target();
					if (current == null)
					{
						o.OnCompleted();
						return false;
					}
					TProperty value;
					try { value = propertySelector(current); }
					catch (Exception ex)
					{
						o.OnError(ex);
						return false;
					}
					if (first || !comparer.Equals(previous, value))
					{
						first = false;
						previous = value;
						o.OnNext(value);
					}
					return true;
				};
				if (!check()) return Disposable.Empty;
				MainThreadDispatcher.StartUpdateMicroCoroutine(CheckEveryFrame(check, cancel));
				return cancel;
			});
		}

		static System.Collections.IEnumerator CheckEveryFrame(Func<bool> check, BooleanDisposable cancel)
		{
			while (!cancel.IsDisposed && check()) yield return null;
		}
	}
}

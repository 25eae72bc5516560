// Stand-in for UniRx.Observable's factory methods: Create, Return, ReturnUnit, Throw, FromEvent, Start, ToObservable.
using System;
using System.Collections.Generic;

namespace UniRx
{
	public static partial class Observable
	{
		public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe)
		{
			if (subscribe == null) throw new ArgumentNullException("subscribe");
			return new AnonymousObservable<T>(subscribe);
		}

		public static IObservable<T> Return<T>(T value)
		{
			return Create<T>(o =>
			{
				o.OnNext(value);
				o.OnCompleted();
				return Disposable.Empty;
			});
		}

		public static IObservable<Unit> ReturnUnit()
		{
			return Return(Unit.Default);
		}

		public static IObservable<T> Throw<T>(Exception error)
		{
			return Create<T>(o =>
			{
				o.OnError(error);
				return Disposable.Empty;
			});
		}

		internal static IObservable<T> Empty<T>()
		{
			return Create<T>(o =>
			{
				o.OnCompleted();
				return Disposable.Empty;
			});
		}

		public static IObservable<T> FromEvent<T>(Action<Action<T>> addHandler, Action<Action<T>> removeHandler)
		{
			return Create<T>(o =>
			{
				Action<T> handler = o.OnNext;
				addHandler(handler);
				return Disposable.Create(() => removeHandler(handler));
			});
		}

		// Runs the function at once on the scheduler; every subscriber, early or late, gets its result.
		public static IObservable<T> Start<T>(Func<T> function, IScheduler scheduler)
		{
			var subject = new AsyncSubject<T>();
			scheduler.Schedule(() =>
			{
				T result;
				try
				{
					result = function();
				}
				catch (Exception ex)
				{
					subject.OnError(ex);
					return;
				}
				subject.OnNext(result);
				subject.OnCompleted();
			});
			return subject.AsObservable();
		}

		public static IObservable<T> ToObservable<T>(this IEnumerable<T> source)
		{
			return Create<T>(o =>
			{
				var cancel = new BooleanDisposable();
				IEnumerator<T> e;
				try
				{
					e = source.GetEnumerator();
				}
				catch (Exception ex)
				{
					o.OnError(ex);
					return Disposable.Empty;
				}
				using (e)
				{
					while (!cancel.IsDisposed)
					{
						bool hasNext;
						T current = default(T);
						try
						{
							hasNext = e.MoveNext();
							if (hasNext) current = e.Current;
						}
						catch (Exception ex)
						{
							o.OnError(ex);
							return Disposable.Empty;
						}
						if (!hasNext)
						{
							o.OnCompleted();
							break;
						}
						o.OnNext(current);
					}
				}
				return cancel;
			});
		}
	}
}

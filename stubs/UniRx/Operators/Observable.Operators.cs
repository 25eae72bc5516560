// Stand-in for UniRx.Observable's single-source operators (Select, SelectMany, Where, First, Skip*, Take*, ContinueWith, CatchIgnore, OnErrorRetry, Repeat, Publish, ...).
using System;
using System.Collections.Generic;

namespace UniRx
{
	public static partial class Observable
	{
		static IDisposable Relay<T, TR>(IObservable<T> source, IObserver<TR> o, Action<T> onNext)
		{
			return source.Subscribe(new AnonymousObserver<T>(onNext, o.OnError, o.OnCompleted));
		}

		public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector)
		{
			return Create<TR>(o => Relay(source, o, x =>
			{
				TR result;
				try { result = selector(x); }
				catch (Exception ex) { o.OnError(ex); return; }
				o.OnNext(result);
			}));
		}

		public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
		{
			return Create<T>(o => Relay(source, o, x =>
			{
				bool pass;
				try { pass = predicate(x); }
				catch (Exception ex) { o.OnError(ex); return; }
				if (pass) o.OnNext(x);
			}));
		}

		// Subscribes to every inner sequence as it comes; completes when the source and all inner sequences have completed.
		public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, Func<T, IObservable<TR>> selector)
		{
			return Create<TR>(o =>
			{
				var gate = new object();
				var group = new CompositeDisposable();
				var active = 1;
				Action completeOne = () =>
				{
					bool last;
					lock (gate) last = --active == 0;
					if (last) o.OnCompleted();
				};
				var outer = new SingleAssignmentDisposable();
				group.Add(outer);
				outer.Disposable = source.Subscribe(new AnonymousObserver<T>(x =>
				{
					IObservable<TR> inner;
					try { inner = selector(x); }
					catch (Exception ex) { o.OnError(ex); return; }
					lock (gate) active++;
					var innerSubscription = new SingleAssignmentDisposable();
					group.Add(innerSubscription);
					innerSubscription.Disposable = inner.Subscribe(new AnonymousObserver<TR>(
						y => { lock (gate) o.OnNext(y); },
						ex => { lock (gate) o.OnError(ex); },
						() =>
						{
							group.Remove(innerSubscription);
							completeOne();
						}));
				}, ex => { lock (gate) o.OnError(ex); }, completeOne));
				return group;
			});
		}

		public static IObservable<TR> SelectMany<T, TC, TR>(this IObservable<T> source, Func<T, IObservable<TC>> collectionSelector, Func<T, TC, TR> resultSelector)
		{
			return source.SelectMany(x => collectionSelector(x).Select(y => resultSelector(x, y)));
		}

		public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext)
		{
			return Create<T>(o => Relay(source, o, x =>
			{
				try { onNext(x); }
				catch (Exception ex) { o.OnError(ex); return; }
				o.OnNext(x);
			}));
		}

		// The action sees the error first; the error (or the action's own) is then passed on.
		public static IObservable<T> DoOnError<T>(this IObservable<T> source, Action<Exception> onError)
		{
			return Create<T>(o => source.Subscribe(new AnonymousObserver<T>(o.OnNext, ex =>
			{
				try { onError(ex); }
				catch (Exception inner) { o.OnError(inner); return; }
				o.OnError(ex);
			}, o.OnCompleted)));
		}

		// The action runs once, after the terminal notification has been passed on or when the subscription is disposed.
		public static IObservable<T> Finally<T>(this IObservable<T> source, Action finallyAction)
		{
			return Create<T>(o =>
			{
				IDisposable subscription;
				try
				{
					subscription = source.Subscribe(o);
				}
				catch
				{
					finallyAction();
					throw;
				}
				return Disposable.Create(() =>
				{
					try { subscription.Dispose(); }
					finally { finallyAction(); }
				});
			});
		}

		public static IObservable<T> First<T>(this IObservable<T> source)
		{
			return source.First(_ => true);
		}

		public static IObservable<T> First<T>(this IObservable<T> source, Func<T, bool> predicate)
		{
			return Create<T>(o => source.Subscribe(new AnonymousObserver<T>(x =>
			{
				bool match;
				try { match = predicate(x); }
				catch (Exception ex) { o.OnError(ex); return; }
				if (!match) return;
				o.OnNext(x);
				o.OnCompleted();
			}, o.OnError, () => o.OnError(new InvalidOperationException("sequence is empty")))));
		}

		public static IObservable<T> Skip<T>(this IObservable<T> source, int count)
		{
			return Create<T>(o =>
			{
				// A negative count is not checked here, so every value passes, unlike UniRx, which
				// throws ArgumentOutOfRangeException for a negative count.
				var remaining = count;
				return Relay(source, o, x =>
				{
					if (remaining > 0) remaining--;
					else o.OnNext(x);
				});
			});
		}

		public static IObservable<T> SkipWhile<T>(this IObservable<T> source, Func<T, bool> predicate)
		{
			return Create<T>(o =>
			{
				var skipping = true;
				return Relay(source, o, x =>
				{
					if (skipping)
					{
						try { skipping = predicate(x); }
						catch (Exception ex) { o.OnError(ex); return; }
						if (skipping) return;
					}
					o.OnNext(x);
				});
			});
		}

		public static IObservable<T> SkipUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other)
		{
			return Create<T>(o =>
			{
				var open = false;
				var otherSubscription = new SingleAssignmentDisposable();
				otherSubscription.Disposable = other.Subscribe(new AnonymousObserver<TOther>(_ =>
				{
					open = true;
					otherSubscription.Dispose();
				}, o.OnError, Stubs.Nop));
				var subscription = Relay(source, o, x =>
				{
					if (open) o.OnNext(x);
				});
				return Disposables.Pair(otherSubscription, subscription);
			});
		}

		public static IObservable<T> TakeWhile<T>(this IObservable<T> source, Func<T, bool> predicate)
		{
			return Create<T>(o => Relay(source, o, x =>
			{
				bool take;
				try { take = predicate(x); }
				catch (Exception ex) { o.OnError(ex); return; }
				if (take) o.OnNext(x);
				else o.OnCompleted();
			}));
		}

		public static IObservable<T> TakeUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other)
		{
			return Create<T>(o =>
			{
				var otherSubscription = other.Subscribe(new AnonymousObserver<TOther>(_ => o.OnCompleted(), o.OnError, Stubs.Nop));
				var subscription = source.Subscribe(o);
				return Disposables.Pair(otherSubscription, subscription);
			});
		}

		public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source)
		{
			return Create<T>(o =>
			{
				var comparer = EqualityComparer<T>.Default;
				var hasPrevious = false;
				var previous = default(T);
				return Relay(source, o, x =>
				{
					if (hasPrevious && comparer.Equals(previous, x)) return;
					hasPrevious = true;
					previous = x;
					o.OnNext(x);
				});
			});
		}

		public static IObservable<TResult> Cast<TSource, TResult>(this IObservable<TSource> source)
		{
			return source.Select(x => (TResult)(object)x);
		}

		public static IObservable<T> AsObservable<T>(this IObservable<T> source)
		{
			return Create<T>(o => source.Subscribe(o));
		}

		// A new buffer starts every `skip` values; each is published when it holds `count` values, the rest on completion.
		public static IObservable<IList<T>> Buffer<T>(this IObservable<T> source, int count, int skip)
		{
			if (count <= 0) throw new ArgumentOutOfRangeException("count");
			if (skip <= 0) throw new ArgumentOutOfRangeException("skip");
			return Create<IList<T>>(o =>
			{
				var buffers = new Queue<List<T>>();
				var index = 0;
				return source.Subscribe(new AnonymousObserver<T>(x =>
				{
					if (index++ % skip == 0) buffers.Enqueue(new List<T>(count));
					foreach (var b in buffers) b.Add(x);
					while (buffers.Count > 0 && buffers.Peek().Count == count) o.OnNext(buffers.Dequeue());
				}, o.OnError, () =>
				{
					while (buffers.Count > 0)
					{
						var b = buffers.Dequeue();
						if (b.Count > 0) o.OnNext(b);
					}
					o.OnCompleted();
				}));
			});
		}

		// Waits for the source to complete, then continues with the sequence made from its last value (completes if there was none).
		public static IObservable<TR> ContinueWith<T, TR>(this IObservable<T> source, Func<T, IObservable<TR>> selector)
		{
			return Create<TR>(o =>
			{
				var serial = new SerialDisposable();
				var seen = false;
				var last = default(T);
				var first = new SingleAssignmentDisposable();
				serial.Disposable = first;
				first.Disposable = source.Subscribe(new AnonymousObserver<T>(x =>
				{
					seen = true;
					last = x;
				}, o.OnError, () =>
				{
					if (!seen)
					{
						o.OnCompleted();
						return;
					}
					IObservable<TR> next;
					try { next = selector(last); }
					catch (Exception ex) { o.OnError(ex); return; }
					var second = new SingleAssignmentDisposable();
					serial.Disposable = second;
					second.Disposable = next.Subscribe(o);
				}));
				return serial;
			});
		}

		public static IObservable<TR> ContinueWith<T, TR>(this IObservable<T> source, IObservable<TR> other)
		{
			return source.ContinueWith(_ => other);
		}

		// An error of type TException is passed to the action and the sequence completes; other errors pass on.
		public static IObservable<TSource> CatchIgnore<TSource, TException>(this IObservable<TSource> source, Action<TException> errorAction)
			where TException : Exception
		{
			return Create<TSource>(o => source.Subscribe(new AnonymousObserver<TSource>(o.OnNext, ex =>
			{
				var matched = ex as TException;
				if (matched == null)
				{
					o.OnError(ex);
					return;
				}
				try { errorAction(matched); }
				catch (Exception ex2) { o.OnError(ex2); return; }
				o.OnCompleted();
			}, o.OnCompleted)));
		}

		// Resubscribes after `delay` (main-thread time) on an error of type TException, up to retryCount subscriptions in all.
		public static IObservable<TSource> OnErrorRetry<TSource, TException>(this IObservable<TSource> source, Action<TException> onError, int retryCount, TimeSpan delay)
			where TException : Exception
		{
			return Create<TSource>(o =>
			{
				var serial = new SerialDisposable();
				var count = 0;
				Action subscribe = null;
				subscribe = () =>
				{
					if (serial.IsDisposed) return;
					var current = new SingleAssignmentDisposable();
					serial.Disposable = current;
					current.Disposable = source.Subscribe(new AnonymousObserver<TSource>(o.OnNext, ex =>
					{
						var matched = ex as TException;
						if (matched == null)
						{
							o.OnError(ex);
							return;
						}
						try { onError(matched); }
						catch (Exception ex2) { o.OnError(ex2); return; }
						if (++count >= retryCount)
						{
							o.OnError(ex);
							return;
						}
						if (delay <= TimeSpan.Zero) subscribe();
						else serial.Disposable = MainThreadDispatcher.ScheduleDelay(delay, subscribe);
					}, o.OnCompleted));
				};
				subscribe();
				return serial;
			});
		}

		public static IObservable<T> Repeat<T>(this IObservable<T> source)
		{
			return Create<T>(o =>
			{
				var serial = new SerialDisposable();
				Action subscribe = null;
				subscribe = () =>
				{
					if (serial.IsDisposed) return;
					var current = new SingleAssignmentDisposable();
					serial.Disposable = current;
					current.Disposable = source.Subscribe(new AnonymousObserver<T>(o.OnNext, o.OnError, () => subscribe()));
				};
				subscribe();
				return serial;
			});
		}

		public static IConnectableObservable<T> Publish<T>(this IObservable<T> source)
		{
			return new ConnectableObservable<T>(source);
		}
	}
}

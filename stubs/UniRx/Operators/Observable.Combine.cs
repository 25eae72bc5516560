// Stand-in for UniRx.Observable's multi-source operators: WhenAll, Merge, Zip, ZipLatest, CombineLatest.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UniRx
{
	public static partial class Observable
	{
		// Publishes the last value of every source, in source order, once all have completed.
		public static IObservable<T[]> WhenAll<T>(params IObservable<T>[] sources)
		{
			return WhenAllCore(() => sources);
		}

		public static IObservable<T[]> WhenAll<T>(this IEnumerable<IObservable<T>> sources)
		{
			return WhenAllCore(() => sources.ToArray());
		}

		public static IObservable<Unit> WhenAll(params IObservable<Unit>[] sources)
		{
			return WhenAllCore(() => sources).Select(_ => Unit.Default);
		}

		public static IObservable<Unit> WhenAll(this IEnumerable<IObservable<Unit>> sources)
		{
			return WhenAllCore(() => sources.ToArray()).Select(_ => Unit.Default);
		}

		static IObservable<T[]> WhenAllCore<T>(Func<IObservable<T>[]> getSources)
		{
			return Create<T[]>(o =>
			{
				var sources = getSources();
				var values = new T[sources.Length];
				if (sources.Length == 0)
				{
					o.OnNext(values);
					o.OnCompleted();
					return Disposable.Empty;
				}
				var gate = new object();
				var remaining = sources.Length;
				var group = new CompositeDisposable();
				for (var i = 0; i < sources.Length; i++)
				{
					var index = i;
					group.Add(sources[i].Subscribe(new AnonymousObserver<T>(
						x => { lock (gate) values[index] = x; },
						ex => { lock (gate) o.OnError(ex); },
						() =>
						{
							bool last;
							lock (gate) last = --remaining == 0;
							if (!last) return;
							o.OnNext(values);
							o.OnCompleted();
						})));
				}
				return group;
			});
		}

		public static IObservable<T> Merge<T>(this IObservable<T> first, params IObservable<T>[] seconds)
		{
			return Create<T>(o =>
			{
				var gate = new object();
				var remaining = seconds.Length + 1;
				var group = new CompositeDisposable();
				foreach (var source in new[] { first }.Concat(seconds))
				{
					group.Add(source.Subscribe(new AnonymousObserver<T>(
						x => { lock (gate) o.OnNext(x); },
						ex => { lock (gate) o.OnError(ex); },
						() =>
						{
							bool last;
							lock (gate) last = --remaining == 0;
							if (last) o.OnCompleted();
						})));
				}
				return group;
			});
		}

		// Pairs the n-th value of each side; completes when a side has completed and has no value left to pair.
		public static IObservable<TResult> Zip<TLeft, TRight, TResult>(this IObservable<TLeft> left, IObservable<TRight> right, Func<TLeft, TRight, TResult> selector)
		{
			return Create<TResult>(o =>
			{
				var gate = new object();
				var leftQueue = new Queue<TLeft>();
				var rightQueue = new Queue<TRight>();
				var leftDone = false;
				var rightDone = false;
				Action drain = () =>
				{
					while (leftQueue.Count > 0 && rightQueue.Count > 0)
					{
						TResult result;
						try { result = selector(leftQueue.Dequeue(), rightQueue.Dequeue()); }
						catch (Exception ex) { o.OnError(ex); return; }
						o.OnNext(result);
					}
					if ((leftDone && leftQueue.Count == 0) || (rightDone && rightQueue.Count == 0)) o.OnCompleted();
				};
				var l = left.Subscribe(new AnonymousObserver<TLeft>(
					x => { lock (gate) { leftQueue.Enqueue(x); drain(); } },
					ex => { lock (gate) o.OnError(ex); },
					() => { lock (gate) { leftDone = true; drain(); } }));
				var r = right.Subscribe(new AnonymousObserver<TRight>(
					x => { lock (gate) { rightQueue.Enqueue(x); drain(); } },
					ex => { lock (gate) o.OnError(ex); },
					() => { lock (gate) { rightDone = true; drain(); } }));
				return Disposables.Pair(l, r);
			});
		}

		// Publishes the latest value of every source each time all of them have published since the last publication.
		public static IObservable<IList<T>> ZipLatest<T>(params IObservable<T>[] sources)
		{
			return Create<IList<T>>(o =>
			{
				var gate = new object();
				var n = sources.Length;
				var values = new T[n];
				var fresh = new bool[n];
				var done = new bool[n];
				var group = new CompositeDisposable();
				for (var i = 0; i < n; i++)
				{
					var index = i;
					group.Add(sources[i].Subscribe(new AnonymousObserver<T>(x =>
					{
						lock (gate)
						{
							values[index] = x;
							fresh[index] = true;
							if (fresh.Any(f => !f)) return;
							for (var j = 0; j < n; j++) fresh[j] = false;
							o.OnNext(new List<T>(values));
							for (var j = 0; j < n; j++)
							{
								if (done[j])
								{
									o.OnCompleted();
									return;
								}
							}
						}
					}, ex => { lock (gate) o.OnError(ex); }, () =>
					{
						lock (gate)
						{
							done[index] = true;
							if (!fresh[index]) o.OnCompleted();
						}
					})));
				}
				return group;
			});
		}

		// Publishes selector(latest left, latest right) whenever either side publishes, once both have a value.
		public static IObservable<TResult> CombineLatest<TLeft, TRight, TResult>(this IObservable<TLeft> left, IObservable<TRight> right, Func<TLeft, TRight, TResult> selector)
		{
			return Create<TResult>(o =>
			{
				var gate = new object();
				var leftValue = default(TLeft);
				var rightValue = default(TRight);
				bool hasLeft = false, hasRight = false, leftDone = false, rightDone = false;
				Action publish = () =>
				{
					if (!hasLeft || !hasRight) return;
					TResult result;
					try { result = selector(leftValue, rightValue); }
					catch (Exception ex) { o.OnError(ex); return; }
					o.OnNext(result);
				};
				var l = left.Subscribe(new AnonymousObserver<TLeft>(
					x => { lock (gate) { hasLeft = true; leftValue = x; publish(); } },
					ex => { lock (gate) o.OnError(ex); },
					() =>
					{
						lock (gate)
						{
							leftDone = true;
							if (!hasLeft || rightDone) o.OnCompleted();
						}
					}));
				var r = right.Subscribe(new AnonymousObserver<TRight>(
					x => { lock (gate) { hasRight = true; rightValue = x; publish(); } },
					ex => { lock (gate) o.OnError(ex); },
					() =>
					{
						lock (gate)
						{
							rightDone = true;
							if (!hasRight || leftDone) o.OnCompleted();
						}
					}));
				return Disposables.Pair(l, r);
			});
		}
	}
}

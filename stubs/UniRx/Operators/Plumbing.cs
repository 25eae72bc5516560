// Stand-in for UniRx's internal observer plumbing: the observable behind Create, the auto-detaching observer, the delegate observer used by Subscribe.
using System;
using System.Threading;

namespace UniRx
{
	internal sealed class AnonymousObservable<T> : IObservable<T>
	{
		readonly Func<IObserver<T>, IDisposable> subscribe;

		public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe)
		{
			this.subscribe = subscribe;
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			if (observer == null) throw new ArgumentNullException("observer");
			var sink = new AutoDetachObserver<T>(observer);
			// Subscribes at once on the calling thread, whereas UniRx's Create by default runs the
			// subscription through its current-thread trampoline scheduler when none is already
			// running.
			sink.SetResource(subscribe(sink));
			return sink;
		}
	}

	// Forwards to the downstream observer until a terminal notification or Dispose; then disposes the upstream subscription.
	internal sealed class AutoDetachObserver<T> : IObserver<T>, IDisposable
	{
		readonly IObserver<T> observer;
		readonly SingleAssignmentDisposable resource = new SingleAssignmentDisposable();
		int stopped;

		public AutoDetachObserver(IObserver<T> observer)
		{
			this.observer = observer;
		}

		public void SetResource(IDisposable disposable)
		{
			resource.Disposable = disposable ?? Disposable.Empty;
		}

		public void OnNext(T value)
		{
			if (Volatile.Read(ref stopped) != 0) return;
			try
			{
				observer.OnNext(value);
			}
			catch
			{
				Dispose();
				throw;
			}
		}

		public void OnError(Exception error)
		{
			if (Interlocked.Exchange(ref stopped, 1) != 0) return;
			try { observer.OnError(error); }
			finally { resource.Dispose(); }
		}

		public void OnCompleted()
		{
			if (Interlocked.Exchange(ref stopped, 1) != 0) return;
			try { observer.OnCompleted(); }
			finally { resource.Dispose(); }
		}

		public void Dispose()
		{
			Interlocked.Exchange(ref stopped, 1);
			resource.Dispose();
		}
	}

	internal sealed class AnonymousObserver<T> : IObserver<T>
	{
		readonly Action<T> onNext;
		readonly Action<Exception> onError;
		readonly Action onCompleted;
		int stopped;

		public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
		{
			this.onNext = onNext;
			this.onError = onError;
			this.onCompleted = onCompleted;
		}

		public void OnNext(T value)
		{
			if (Volatile.Read(ref stopped) == 0) onNext(value);
		}

		public void OnError(Exception error)
		{
			if (Interlocked.Exchange(ref stopped, 1) == 0) onError(error);
		}

		public void OnCompleted()
		{
			if (Interlocked.Exchange(ref stopped, 1) == 0) onCompleted();
		}
	}

	internal static class Stubs
	{
		public static readonly Action Nop = () => { };
		public static readonly Action<Exception> Throw = ex => System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex).Throw();
	}

	internal static class Stubs<T>
	{
		public static readonly Action<T> Ignore = _ => { };
	}
}

// Stand-in for UniRx.Subject<T>: multicasts notifications to its current observers; late subscribers to a stopped subject get the terminal notification.
using System;

namespace UniRx
{
	public sealed class Subject<T> : ISubject<T>, IDisposable
	{
		static readonly IObserver<T>[] None = new IObserver<T>[0];

		readonly object gate = new object();
		IObserver<T>[] observers = None;
		bool isStopped;
		bool isDisposed;
		Exception lastError;

		public void OnNext(T value)
		{
			IObserver<T>[] current;
			lock (gate)
			{
				ThrowIfDisposed();
				if (isStopped) return;
				current = observers;
			}
			foreach (var o in current) o.OnNext(value);
		}

		public void OnError(Exception error)
		{
			if (error == null) throw new ArgumentNullException("error");
			IObserver<T>[] current;
			lock (gate)
			{
				ThrowIfDisposed();
				if (isStopped) return;
				isStopped = true;
				lastError = error;
				current = observers;
				observers = None;
			}
			foreach (var o in current) o.OnError(error);
		}

		public void OnCompleted()
		{
			IObserver<T>[] current;
			lock (gate)
			{
				ThrowIfDisposed();
				if (isStopped) return;
				isStopped = true;
				current = observers;
				observers = None;
			}
			foreach (var o in current) o.OnCompleted();
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			if (observer == null) throw new ArgumentNullException("observer");
			Exception error;
			lock (gate)
			{
				ThrowIfDisposed();
				if (!isStopped)
				{
					var next = new IObserver<T>[observers.Length + 1];
					Array.Copy(observers, next, observers.Length);
					next[observers.Length] = observer;
					observers = next;
					return new Subscription(this, observer);
				}
				error = lastError;
			}
			if (error != null) observer.OnError(error);
			else observer.OnCompleted();
			return Disposable.Empty;
		}

		public void Dispose()
		{
			lock (gate)
			{
				isDisposed = true;
				observers = None;
			}
		}

		void ThrowIfDisposed()
		{
			if (isDisposed) throw new ObjectDisposedException("");
		}

		void Unsubscribe(IObserver<T> observer)
		{
			lock (gate)
			{
				var index = Array.IndexOf(observers, observer);
				if (index < 0) return;
				var next = new IObserver<T>[observers.Length - 1];
				Array.Copy(observers, 0, next, 0, index);
				Array.Copy(observers, index + 1, next, index, observers.Length - index - 1);
				observers = next;
			}
		}

		sealed class Subscription : IDisposable
		{
			Subject<T> parent;
			readonly IObserver<T> observer;

			public Subscription(Subject<T> parent, IObserver<T> observer)
			{
				this.parent = parent;
				this.observer = observer;
			}

			public void Dispose()
			{
				var p = System.Threading.Interlocked.Exchange(ref parent, null);
				if (p != null) p.Unsubscribe(observer);
			}
		}
	}
}

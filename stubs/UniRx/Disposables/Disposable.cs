// Stand-in for UniRx.Disposable: Disposable.Create and Disposable.Empty.
using System;
using System.Threading;

namespace UniRx
{
	public static class Disposable
	{
		public static readonly IDisposable Empty = new EmptyDisposable();

		public static IDisposable Create(Action disposeAction)
		{
			if (disposeAction == null) throw new ArgumentNullException("disposeAction");
			return new ActionDisposable(disposeAction);
		}

		sealed class EmptyDisposable : IDisposable
		{
			public void Dispose() { }
		}

		sealed class ActionDisposable : IDisposable
		{
			Action action;
			public ActionDisposable(Action action) { this.action = action; }
			public void Dispose()
			{
				var a = Interlocked.Exchange(ref action, null);
				if (a != null) a();
			}
		}
	}

	// Internal helpers: a flag that records disposal, a holder whose content can be swapped, and a pair.
	internal sealed class BooleanDisposable : IDisposable
	{
		volatile bool isDisposed;
		public bool IsDisposed { get { return isDisposed; } }
		public void Dispose() { isDisposed = true; }
	}

	internal sealed class SerialDisposable : IDisposable
	{
		readonly object gate = new object();
		IDisposable current;
		bool isDisposed;

		public bool IsDisposed { get { lock (gate) return isDisposed; } }

		/// <summary>
		/// This stub's SerialDisposable has no getter for Disposable, unlike UniRx, where the
		/// getter returns the disposable it currently holds.
		/// </summary>
		public IDisposable Disposable
		{
			set
			{
				IDisposable old = null;
				bool disposeNew;
				lock (gate)
				{
					disposeNew = isDisposed;
					if (!disposeNew)
					{
						old = current;
						current = value;
					}
				}
				if (old != null) old.Dispose();
				if (disposeNew && value != null) value.Dispose();
			}
		}

		public void Dispose()
		{
			IDisposable old;
			lock (gate)
			{
				if (isDisposed) return;
				isDisposed = true;
				old = current;
				current = null;
			}
			if (old != null) old.Dispose();
		}
	}

	internal static class Disposables
	{
		public static IDisposable Pair(IDisposable first, IDisposable second)
		{
			return Disposable.Create(() =>
			{
				try { first.Dispose(); }
				finally { second.Dispose(); }
			});
		}
	}
}

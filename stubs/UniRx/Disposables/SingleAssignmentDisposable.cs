// Stand-in for UniRx.SingleAssignmentDisposable: holds one disposable, set once; disposing before it is set disposes it on arrival.
using System;

namespace UniRx
{
	public sealed class SingleAssignmentDisposable : IDisposable
	{
		readonly object gate = new object();
		IDisposable current;
		bool isDisposed;

		public IDisposable Disposable
		{
			get { lock (gate) return current; }
			set
			{
				bool alreadyDisposed;
				lock (gate)
				{
					alreadyDisposed = isDisposed;
					if (!alreadyDisposed)
					{
						if (current != null) throw new InvalidOperationException("Disposable is already set");
						current = value;
					}
				}
				if (alreadyDisposed && value != null) value.Dispose();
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
}

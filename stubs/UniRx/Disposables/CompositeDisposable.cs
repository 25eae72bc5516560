// Stand-in for UniRx.CompositeDisposable: a disposable collection; Add after Dispose disposes at once, Remove and Clear dispose what they take out.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UniRx
{
	public sealed class CompositeDisposable : ICollection<IDisposable>, IDisposable
	{
		readonly object gate = new object();
		readonly List<IDisposable> disposables = new List<IDisposable>();
		bool isDisposed;

		public bool IsDisposed { get { lock (gate) return isDisposed; } }

		public int Count { get { lock (gate) return disposables.Count; } }

		public bool IsReadOnly { get { return false; } }

		public void Add(IDisposable item)
		{
			if (item == null) throw new ArgumentNullException("item");
			bool disposeNow;
			lock (gate)
			{
				disposeNow = isDisposed;
				if (!disposeNow) disposables.Add(item);
			}
			if (disposeNow) item.Dispose();
		}

		public bool Remove(IDisposable item)
		{
			if (item == null) throw new ArgumentNullException("item");
			bool removed;
			lock (gate) removed = !isDisposed && disposables.Remove(item);
			if (removed) item.Dispose();
			return removed;
		}

		public void Clear()
		{
			IDisposable[] taken;
			lock (gate)
			{
				taken = disposables.ToArray();
				disposables.Clear();
			}
			foreach (var d in taken) d.Dispose();
		}

		public void Dispose()
		{
			IDisposable[] taken;
			lock (gate)
			{
				if (isDisposed) return;
				isDisposed = true;
				taken = disposables.ToArray();
				disposables.Clear();
			}
			foreach (var d in taken) d.Dispose();
		}

		/// <summary>
		/// Contains(null) here returns false, unlike UniRx, whose CompositeDisposable throws
		/// ArgumentNullException for a null item.
		/// </summary>
		public bool Contains(IDisposable item)
		{
			lock (gate) return disposables.Contains(item);
		}

		public void CopyTo(IDisposable[] array, int arrayIndex)
		{
			lock (gate) disposables.CopyTo(array, arrayIndex);
		}

		public IEnumerator<IDisposable> GetEnumerator()
		{
			IDisposable[] snapshot;
			lock (gate) snapshot = disposables.ToArray();
			return ((IEnumerable<IDisposable>)snapshot).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}

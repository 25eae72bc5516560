// Stand-in for Spine.ExposedList<T>: the runtime's list type, here a plain list that callers count and enumerate.
using System.Collections;
using System.Collections.Generic;

namespace Spine
{
	public class ExposedList<T> : IEnumerable<T>
	{
		readonly List<T> items = new List<T>();

		public int Count { get { return items.Count; } }

		internal void Add(T item) { items.Add(item); }

		public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }

		IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
	}
}

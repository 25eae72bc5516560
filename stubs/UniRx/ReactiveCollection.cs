// Stand-in for UniRx.ReactiveCollection<T>, IReadOnlyReactiveCollection<T>, CollectionAddEvent<T> and CollectionRemoveEvent<T>: a Collection<T> that publishes adds, removals and count changes.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UniRx
{
	public struct CollectionAddEvent<T>
	{
		public int Index { get; private set; }
		public T Value { get; private set; }

		public CollectionAddEvent(int index, T value) : this()
		{
			Index = index;
			Value = value;
		}
	}

	public struct CollectionRemoveEvent<T>
	{
		public int Index { get; private set; }
		public T Value { get; private set; }

		public CollectionRemoveEvent(int index, T value) : this()
		{
			Index = index;
			Value = value;
		}
	}

	public interface IReadOnlyReactiveCollection<T> : IEnumerable<T>
	{
		int Count { get; }
		IObservable<int> ObserveCountChanged();
	}

	/// <summary>
	/// Setting an item through the indexer publishes nothing here, because SetItem is not
	/// overridden; UniRx publishes a replace event for it.
	/// </summary>
	[Serializable]
	public class ReactiveCollection<T> : Collection<T>, IReadOnlyReactiveCollection<T>
	{
		[NonSerialized] Subject<CollectionAddEvent<T>> collectionAdd;
		[NonSerialized] Subject<CollectionRemoveEvent<T>> collectionRemove;
		[NonSerialized] Subject<int> countChanged;

		public IObservable<CollectionAddEvent<T>> ObserveAdd()
		{
			return collectionAdd ?? (collectionAdd = new Subject<CollectionAddEvent<T>>());
		}

		public IObservable<CollectionRemoveEvent<T>> ObserveRemove()
		{
			return collectionRemove ?? (collectionRemove = new Subject<CollectionRemoveEvent<T>>());
		}

		public IObservable<int> ObserveCountChanged()
		{
			return countChanged ?? (countChanged = new Subject<int>());
		}

		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
			if (collectionAdd != null) collectionAdd.OnNext(new CollectionAddEvent<T>(index, item));
			if (countChanged != null) countChanged.OnNext(Count);
		}

		protected override void RemoveItem(int index)
		{
			var item = this[index];
			base.RemoveItem(index);
			if (collectionRemove != null) collectionRemove.OnNext(new CollectionRemoveEvent<T>(index, item));
			if (countChanged != null) countChanged.OnNext(Count);
		}

		/// <summary>
		/// Only the new count is published, with no reset stream; UniRx also publishes a reset
		/// event.
		/// </summary>
		protected override void ClearItems()
		{
			var before = Count;
			base.ClearItems();
			if (before > 0 && countChanged != null) countChanged.OnNext(Count);
		}
	}
}

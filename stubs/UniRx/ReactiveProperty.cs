// Stand-in for UniRx.ReactiveProperty<T>, its interfaces and Int/Bool/Float/StringReactiveProperty: a value published on subscribe and on every change.
using System;
using System.Collections.Generic;

namespace UniRx
{
	public interface IReadOnlyReactiveProperty<T> : IObservable<T>
	{
		T Value { get; }
		bool HasValue { get; }
	}

	public interface IReactiveProperty<T> : IReadOnlyReactiveProperty<T>
	{
		new T Value { get; set; }
	}

	[Serializable]
	public class ReactiveProperty<T> : IReactiveProperty<T>, IDisposable
	{
		[UnityEngine.SerializeField] T value;
		[NonSerialized] Subject<T> publisher;
		[NonSerialized] bool isDisposed;

		public ReactiveProperty() : this(default(T))
		{
		}

		public ReactiveProperty(T initialValue)
		{
			value = initialValue;
		}

		public T Value
		{
			get { return value; }
			set
			{
				// Always compares with EqualityComparer<T>.Default, whereas UniRx's
				// ReactiveProperty compares through its overridable EqualityComparer property.
				if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
				SetValueAndForceNotify(value);
			}
		}

		public bool HasValue
		{
			get { return true; }
		}

		public void SetValueAndForceNotify(T value)
		{
			this.value = value;
			if (isDisposed) return;
			var p = publisher;
			if (p != null) p.OnNext(value);
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			if (isDisposed)
			{
				observer.OnCompleted();
				return Disposable.Empty;
			}
			observer.OnNext(value);
			if (publisher == null) publisher = new Subject<T>();
			return publisher.Subscribe(observer);
		}

		public void Dispose()
		{
			if (isDisposed) return;
			isDisposed = true;
			var p = publisher;
			publisher = null;
			if (p != null) p.OnCompleted();
		}
	}

	[Serializable]
	public class IntReactiveProperty : ReactiveProperty<int>
	{
		public IntReactiveProperty() { }
		public IntReactiveProperty(int initialValue) : base(initialValue) { }
	}

	[Serializable]
	public class BoolReactiveProperty : ReactiveProperty<bool>
	{
		public BoolReactiveProperty() { }
		public BoolReactiveProperty(bool initialValue) : base(initialValue) { }
	}

	[Serializable]
	public class FloatReactiveProperty : ReactiveProperty<float>
	{
		public FloatReactiveProperty() { }
		public FloatReactiveProperty(float initialValue) : base(initialValue) { }
	}

	[Serializable]
	public class StringReactiveProperty : ReactiveProperty<string>
	{
		public StringReactiveProperty() { }
		public StringReactiveProperty(string initialValue) : base(initialValue) { }
	}
}

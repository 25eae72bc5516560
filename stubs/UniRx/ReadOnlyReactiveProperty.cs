// Stand-in for UniRx.ReadOnlyReactiveProperty<T> and ReactivePropertyExtensions (ToReadOnlyReactiveProperty, SkipLatestValueOnSubscribe).
using System;
using System.Collections.Generic;

namespace UniRx
{
	public class ReadOnlyReactiveProperty<T> : IReadOnlyReactiveProperty<T>, IDisposable
	{
		readonly Subject<T> publisher = new Subject<T>();
		readonly IDisposable sourceConnection;
		T latestValue;
		bool hasValue;
		bool isSourceCompleted;
		bool isDisposed;
		Exception lastException;

		/// <summary>
		/// Internal in this stub, so only ToReadOnlyReactiveProperty can make one, whereas UniRx's
		/// constructor is public.
		/// </summary>
		internal ReadOnlyReactiveProperty(IObservable<T> source)
		{
			sourceConnection = source.Subscribe(new AnonymousObserver<T>(OnSourceNext, OnSourceError, OnSourceCompleted));
		}

		public T Value
		{
			get { return latestValue; }
		}

		public bool HasValue
		{
			get { return hasValue; }
		}

		public bool IsRequiredSubscribeOnCurrentThread()
		{
			return false;
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			if (lastException != null)
			{
				observer.OnError(lastException);
				return Disposable.Empty;
			}
			if (isDisposed)
			{
				observer.OnCompleted();
				return Disposable.Empty;
			}
			if (hasValue) observer.OnNext(latestValue);
			if (isSourceCompleted)
			{
				observer.OnCompleted();
				return Disposable.Empty;
			}
			return publisher.Subscribe(observer);
		}

		public void Dispose()
		{
			if (isDisposed) return;
			isDisposed = true;
			if (sourceConnection != null) sourceConnection.Dispose();
			publisher.OnCompleted();
		}

		void OnSourceNext(T value)
		{
			if (isDisposed) return;
			if (hasValue && EqualityComparer<T>.Default.Equals(latestValue, value)) return;
			hasValue = true;
			latestValue = value;
			publisher.OnNext(value);
		}

		void OnSourceError(Exception error)
		{
			if (isDisposed) return;
			lastException = error;
			publisher.OnError(error);
		}

		void OnSourceCompleted()
		{
			if (isDisposed) return;
			isSourceCompleted = true;
			publisher.OnCompleted();
		}
	}

	public static class ReactivePropertyExtensions
	{
		public static ReadOnlyReactiveProperty<T> ToReadOnlyReactiveProperty<T>(this IObservable<T> source)
		{
			return new ReadOnlyReactiveProperty<T>(source);
		}

		public static IObservable<T> SkipLatestValueOnSubscribe<T>(this IReadOnlyReactiveProperty<T> source)
		{
			return source.HasValue ? source.Skip(1) : source;
		}
	}
}

// Stand-in for UniRx.IConnectableObservable<T> (what Publish returns): observers share one upstream subscription made by Connect.
using System;

namespace UniRx
{
	public interface IConnectableObservable<T> : IObservable<T>
	{
		IDisposable Connect();
	}

	internal sealed class ConnectableObservable<T> : IConnectableObservable<T>
	{
		readonly IObservable<T> source;
		readonly Subject<T> subject = new Subject<T>();
		readonly object gate = new object();
		Connection connection;

		public ConnectableObservable(IObservable<T> source)
		{
			this.source = source;
		}

		public IDisposable Connect()
		{
			lock (gate)
			{
				if (connection == null)
				{
					var c = new Connection(this);
					connection = c;
					c.Subscription = source.Subscribe(subject);
				}
				return connection;
			}
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			return subject.Subscribe(observer);
		}

		sealed class Connection : IDisposable
		{
			readonly ConnectableObservable<T> parent;
			public IDisposable Subscription;

			public Connection(ConnectableObservable<T> parent)
			{
				this.parent = parent;
			}

			public void Dispose()
			{
				lock (parent.gate)
				{
					if (parent.connection != this) return;
					parent.connection = null;
				}
				if (Subscription != null) Subscription.Dispose();
			}
		}
	}
}

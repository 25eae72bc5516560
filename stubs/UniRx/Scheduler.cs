// Stand-in for UniRx.IScheduler and UniRx.Scheduler.ThreadPool: work queued on the .NET thread pool.
using System;

namespace UniRx
{
	public interface IScheduler
	{
		IDisposable Schedule(Action action);
	}

	public static class Scheduler
	{
		public static readonly IScheduler ThreadPool = new ThreadPoolScheduler();

		// An exception escaping the action is logged (as Unity logs one from a worker thread) instead of ending the process.
		sealed class ThreadPoolScheduler : IScheduler
		{
			public IDisposable Schedule(Action action)
			{
				var cancel = new BooleanDisposable();
				System.Threading.ThreadPool.QueueUserWorkItem(_ =>
				{
					if (cancel.IsDisposed) return;
					try { action(); }
					catch (Exception ex) { UnityEngine.Debug.LogException(ex); }
				});
				return cancel;
			}
		}
	}
}

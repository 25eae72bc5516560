// Stand-in for UniRx.Triggers.ObservableDestroyTrigger: publishes (and disposes what AddTo gave it) when its GameObject is destroyed.
using System;
using UnityEngine;

namespace UniRx.Triggers
{
	public class ObservableDestroyTrigger : MonoBehaviour
	{
		bool calledDestroy;
		Subject<Unit> onDestroy;
		CompositeDisposable disposablesOnDestroy;

		public IObservable<Unit> OnDestroyAsObservable()
		{
			if (this == null || calledDestroy) return Observable.Return(Unit.Default);
			return onDestroy ?? (onDestroy = new Subject<Unit>());
		}

		/// <summary>
		/// Internal in this stub, whereas UniRx's AddDisposableOnDestroy is public.
		/// </summary>
		internal void AddDisposableOnDestroy(IDisposable disposable)
		{
			if (calledDestroy)
			{
				disposable.Dispose();
				return;
			}
			if (disposablesOnDestroy == null) disposablesOnDestroy = new CompositeDisposable();
			disposablesOnDestroy.Add(disposable);
		}

		void OnDestroy()
		{
			if (calledDestroy) return;
			calledDestroy = true;
			if (disposablesOnDestroy != null) disposablesOnDestroy.Dispose();
			if (onDestroy != null)
			{
				onDestroy.OnNext(Unit.Default);
				onDestroy.OnCompleted();
			}
		}
	}
}

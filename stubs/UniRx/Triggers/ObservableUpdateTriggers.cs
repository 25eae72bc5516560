// Stand-in for UniRx.Triggers.ObservableUpdateTrigger/LateUpdateTrigger/FixedUpdateTrigger: publish from Unity's Update/LateUpdate/FixedUpdate, complete on destroy.
using System;
using UnityEngine;

namespace UniRx.Triggers
{
	/// <summary>
	/// These triggers derive from MonoBehaviour directly, whereas UniRx's derive from
	/// ObservableTriggerBase, so they lack its AwakeAsObservable, StartAsObservable and
	/// OnDestroyAsObservable.
	/// </summary>
	public class ObservableUpdateTrigger : MonoBehaviour
	{
		Subject<Unit> update;

		public IObservable<Unit> UpdateAsObservable()
		{
			return update ?? (update = new Subject<Unit>());
		}

		void Update()
		{
			if (update != null) update.OnNext(Unit.Default);
		}

		void OnDestroy()
		{
			if (update != null) update.OnCompleted();
		}
	}

	public class ObservableLateUpdateTrigger : MonoBehaviour
	{
		Subject<Unit> lateUpdate;

		public IObservable<Unit> LateUpdateAsObservable()
		{
			return lateUpdate ?? (lateUpdate = new Subject<Unit>());
		}

		void LateUpdate()
		{
			if (lateUpdate != null) lateUpdate.OnNext(Unit.Default);
		}

		void OnDestroy()
		{
			if (lateUpdate != null) lateUpdate.OnCompleted();
		}
	}

	public class ObservableFixedUpdateTrigger : MonoBehaviour
	{
		Subject<Unit> fixedUpdate;

		public IObservable<Unit> FixedUpdateAsObservable()
		{
			return fixedUpdate ?? (fixedUpdate = new Subject<Unit>());
		}

		void FixedUpdate()
		{
			if (fixedUpdate != null) fixedUpdate.OnNext(Unit.Default);
		}

		void OnDestroy()
		{
			if (fixedUpdate != null) fixedUpdate.OnCompleted();
		}
	}
}

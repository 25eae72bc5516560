// Stand-in for UniRx.Triggers.ObservablePointerClickTrigger: an IPointerClickHandler component publishing each click's PointerEventData.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
	/// <summary>
	/// Derives from MonoBehaviour directly, whereas UniRx's trigger derives from
	/// ObservableTriggerBase.
	/// </summary>
	public class ObservablePointerClickTrigger : MonoBehaviour, IPointerClickHandler
	{
		Subject<PointerEventData> onPointerClick;

		void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
		{
			if (onPointerClick != null) onPointerClick.OnNext(eventData);
		}

		public IObservable<PointerEventData> OnPointerClickAsObservable()
		{
			return onPointerClick ?? (onPointerClick = new Subject<PointerEventData>());
		}

		void OnDestroy()
		{
			if (onPointerClick != null) onPointerClick.OnCompleted();
		}
	}
}

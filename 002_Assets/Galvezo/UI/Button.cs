/*
 * Extends the standard UI button with a click sound, a rapid-tap guard, an optional double-click
 * event and an optional long-tap event. OnPointerClick checks each click against one static
 * last-tap time before passing it to the base click handling. OnPointerDown starts a timer
 * coroutine, and OnPointerUp cancels it if the pointer is released before the long-tap delay ends.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections;
using Galvezo.Utility;
using Galvezo.Sound;

namespace Galvezo.UI
{
    [AddComponentMenu("UI/Galvezo/Button")]
    public class Button : UnityEngine.UI.Button
    {
        [System.Serializable]
        public class ButtonDoubleClickedEvent : UnityEvent {};
        [System.Serializable]
        public class ButtonLongTapEvent : UnityEvent {};

        const float LongTapTime = 0.5f;
		const float DoubleClickTime = 0.5f;
		const float tapInterval = 0.3f;
		/// <summary>
		/// Static, so one tap time is shared by every instance. With double-click off, a click on
		/// any button at 10.0 s causes a click on another button at 10.2 s to be dropped, while one
		/// at 10.4 s passes and becomes the new time.
		/// </summary>
		static float lastTapTime;

		[SerializeField]
		string buttonClickSe;

		[UnityEngine.Serialization.FormerlySerializedAs("onDoubleClick")]
		[SerializeField]
		ButtonDoubleClickedEvent _onDoubleClick = new ButtonDoubleClickedEvent();

		[UnityEngine.Serialization.FormerlySerializedAs("onLongTap")]
		[SerializeField]
		ButtonLongTapEvent _onLongTap = new ButtonLongTapEvent();
        [SerializeField]
        bool useDoubleClick;
        [SerializeField]
        bool useLongTap;

		bool lontTapSuccess;
		Coroutine longTapCoroutine;

		public ButtonDoubleClickedEvent onDoubleClick { get { return _onDoubleClick; } set { _onDoubleClick = value; } }
		public ButtonLongTapEvent onLongTap { get { return _onLongTap; } set { _onLongTap = value; } }

        public override void OnPointerClick(PointerEventData eventData)
        {
            if(!IsActive() || !IsInteractable())
                return;
            
            // ダブルクリック
            if(useDoubleClick && eventData.clickTime - lastTapTime < DoubleClickTime)
            {
                onDoubleClick.Invoke();
                return;
            }
            
            // 連打防止処理
            if (eventData.clickTime - lastTapTime < tapInterval)
            {
                return;
            }
            if(!string.IsNullOrEmpty(buttonClickSe))
            {
                SoundManager.Instance.PlaySystemSe(buttonClickSe);
            }
            lastTapTime = eventData.clickTime;
            base.OnPointerClick(eventData);
        }

		public override void OnPointerDown(PointerEventData eventData)
		{
			base.OnPointerDown(eventData);

            if(!IsActive() || !IsInteractable())
                return;

            if(useLongTap)
            {
                lontTapSuccess = false;
                // The handle is kept so OnPointerUp can stop the wait. If the wait runs the full
                // 0.5 s, the flag is set and the long-tap event fires while the pointer is still
                // down.
                longTapCoroutine = StartCoroutine(WaitLongTap());
            }
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
			base.OnPointerUp(eventData);

            if(!IsActive() || !IsInteractable())
                return;

            if(useLongTap)
            {
                if(lontTapSuccess)
                    return;

                if(longTapCoroutine != null)
                {
                    StopCoroutine(longTapCoroutine);
                    longTapCoroutine = null;
                }
            }
        }

		IEnumerator WaitLongTap()
		{
			yield return new WaitForSeconds(LongTapTime);
			lontTapSuccess = true;
			onLongTap.Invoke();
		}
	}
}

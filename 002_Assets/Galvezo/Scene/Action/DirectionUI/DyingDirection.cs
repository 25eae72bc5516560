/*
 * Shows the pulsing low-HP overlay. Play sounds an effect once. Then, every transitionTime
 * seconds, it starts an alpha tween of the same length, heading to alphaMin on even ticks and
 * alphaMax on odd ones. Stop cancels the running tween and destroys the object.
 */
using System;
using Galvezo.Sound;
using Galvezo.Utility;
using UniRx;
using UnityEngine;

namespace Galvezo.Scene.Action.DirectionUI
{
    public class DyingDirection : MonoBehaviour
    {
        /// <summary>
        /// 透明→半透明＆again
        /// </summary>
        [SerializeField, Range(0, 3)] private float transitionTime = 1f;
        
        [SerializeField, Range(0, 1)] private float alphaMin;

        [SerializeField, Range(0, 1)] private float alphaMax = 1f;

        private RectTransform rectTransform;
        private LTDescr ltDescr;

        private void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
        }

        public void Play()
        {
            // SE再生
            SingletonMonoBehaviour<SoundManager>.Instance.PlayGameSe("se_btl_common_pinch");
            
            // 透明度変更
            Observable.Interval(TimeSpan.FromSeconds(transitionTime))
                .Subscribe(count =>
                {
                    // The interval is tied to this GameObject, so the Destroy in Stop also ends
                    // the ticks.
                    ltDescr = LeanTween.alpha(rectTransform, count % 2 == 0 ? alphaMin : alphaMax, transitionTime);
                }).AddTo(gameObject);
        }

        public void Stop()
        {
            if (ltDescr != null)
            {
                LeanTween.cancel(ltDescr.uniqueId);
            }
            
            Destroy(gameObject);
        }
    }
}

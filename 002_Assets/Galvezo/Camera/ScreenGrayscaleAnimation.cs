/*
 * Fades the main camera's GrayscaleAnimation from strength 1 down to 0.2 over one second when
 * Animate is called. Finish turns the effect off.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using Galvezo.Effect;

namespace Galvezo
{
    namespace Camera
    {
        [RequireComponent(typeof(GrayscaleAnimation))]
        public class ScreenGrayscaleAnimation : MonoBehaviour
        {
            /// <summary>
            /// Looked up on the main camera on every access, not on this object's own required
            /// component.
            /// </summary>
            private GrayscaleAnimation grayscale
            {
                get
                {
                    return UnityEngine.Camera.main.GetComponent<GrayscaleAnimation>();
                }
            }

            IDisposable disposable;
            void Start()
            {
                grayscale.enabled = false;
            }

            // 1秒でグレースケールにする
            public void Animate()
            {
                float grayscaleStart = Time.time;
                TimeSpan span = TimeSpan.FromSeconds(1);
                this.disposable = this.UpdateAsObservable().TakeUntil(Observable.Timer(span))
                                 .Subscribe(x =>
                {
                    // The Lerp factor is the seconds elapsed, and Lerp clamps it at 1. For
                    // example, at 0.5 seconds the strength is 0.6.
                    grayscale.BaseStrength = Mathf.Lerp(1, 0.2f, Time.time - grayscaleStart);
                });
                // Set before enabling, so the first rendered frame shows strength 1.
                grayscale.BaseStrength = 1;
                grayscale.enabled = true;
            }

            public void Finish()
            {
                // Stops the per-frame updates early if the second has not yet passed.
                if (disposable != null) disposable.Dispose();
                grayscale.enabled = false;
            }
        }
    }
}

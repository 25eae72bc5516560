/*
 * ShakeCamera uses a LeanTween on a context GameObject to compute a per-axis shake offset whose
 * sine wave decays linearly; the offset is read through ShakeVelocity. ShakeCameraRequester is a
 * single shared instance that forwards shake requests to the registered IShakableCamera. It
 * returns a ShakeCameraHandle that cancels the tweens on that camera's context object.
 */
using UnityEngine;

namespace Galvezo
{
    namespace Camera
    {
        public class ShakeCamera
        {
            public ShakeCamera(GameObject context)
            {
                this.context = context;
            }

            public Vector3 ShakeVelocity { get { return shakeVelocity; } }

            /// <summary>
            /// True while any LeanTween runs on the context object, not only a shake.
            /// </summary>
            public bool IsShaking { get { return LeanTween.isTweening(context); } }

            public void Shake(float duration, Vector2 vector, Vector2 count, System.Action onComplete)
            {
                // A request made during a running shake is dropped, not queued.
                if (IsShaking)
                {
                    return;
                }

                // The tweened value goes from 0 to duration over duration seconds, so it equals
                // the elapsed seconds. Estimated time keeps it independent of Time.timeScale.
                LeanTween.value(context, (time) =>
                {
                    shakeVelocity.x = CalcShakeVelocity(duration, vector.x, count.x, time);
                    shakeVelocity.y = CalcShakeVelocity(duration, vector.y, count.y, time);
                }, 0.0f, duration, duration)
                .setOnComplete(() =>
                {
                    shakeVelocity = Vector3.zero;

                    if (onComplete != null)
                    {
                        onComplete();
                    }
                }).setUseEstimatedTime(true);
            }

            public void Cancel()
            {
                if (IsShaking)
                {
                    // Cancels with OnComplete, so shakeVelocity is reset to zero and the
                    // onComplete callback still runs.
                    LeanTween.cancel(context, true);
                }
            }

            /// <summary>
            /// The amplitude falls linearly to 0, and the sine argument runs from 0 to count × 4
            /// radians. For duration 1, vector 2, count 3 and elapsed 0.5: vec = 1, speed = sin(6)
            /// ≈ -0.279, so the result is about -0.279.
            /// </summary>
            float CalcShakeVelocity(float duration, float vector, float count, float elapsed)
            {
                float vec = vector * (1 - elapsed / duration);
                float speed = Mathf.Sin(elapsed / duration * count * 4);

                return speed * vec;
            }


            GameObject context;

            Vector3 shakeVelocity = Vector3.zero;
        }

        public class ShakeCameraHandle
        {

            public ShakeCameraHandle(GameObject context)
            {
                this.context = context;
            }

            public void Cancel(bool callOnComplete = true)
            {
                // Cancels every tween on the context object, not only the shake.
                LeanTween.cancel(context, callOnComplete);
            }

            GameObject context;
        }

        public class ShakeCameraRequester
        {

            static ShakeCameraRequester instance = new ShakeCameraRequester();

            /// <summary>
            /// The constructor is private, so Instance is the only object of this type.
            /// </summary>
            ShakeCameraRequester()
            {
            }

            public IShakableCamera ShakableCamera { get; set; }

            public static ShakeCameraRequester Instance { get { return instance; } }

            public ShakeCameraHandle RequestShake(float duration, Vector2 vector, Vector2 count)
            {
                if (ShakableCamera != null)
                {
                    ShakableCamera.Shake(duration, vector, count);

                    return new ShakeCameraHandle(ShakableCamera.GetShakeContext());
                }

                // Returns null when no camera is registered, so callers must check before calling
                // Cancel.
                return null;
            }
        }
    }
}

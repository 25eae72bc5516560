/*
 * Gathers the four required camera components on this object, publishes itself through a static
 * Instance, and keeps following and scripted presentation from running together. Whenever either
 * component's enable property turns true, the matching handler disables the other one. Start
 * subscribes first, then turns following on and presentation off, and registers itself with
 * ShakeCameraRequester as the camera that receives shakes. Shake requests go to CameraFollow, and
 * cancelling stops the tweens on the shared object. OnDestroy clears the registration only when it
 * still points at this controller.
 */
using System;
using UniRx;
using UnityEngine;

namespace Galvezo.Camera
{
    [RequireComponent(typeof(CameraFollow))]
    [RequireComponent(typeof(CameraPresentation))]
    [RequireComponent(typeof(ScreenGrayscaleAnimation))]
    [RequireComponent(typeof(ScreenFilterAnimation))]
    public class CameraController : MonoBehaviour, IShakableCamera
    {
        /// <summary>
        /// Set in Awake, so other scripts can reach it from their Start onward; if a second
        /// controller wakes later, it replaces this reference.
        /// </summary>
        public static CameraController Instance { get; private set; }
        public CameraFollow Follow { get; private set; }
        public CameraPresentation Presentation { get; private set; }
        public ScreenGrayscaleAnimation GrayscaleAnimation { get; private set; }
        public ScreenFilterAnimation FilterAnimation { get; private set; }

        void Awake()
        {
            Instance = this;
            Follow = GetComponent<CameraFollow>();
            Presentation = GetComponent<CameraPresentation>();
            GrayscaleAnimation = GetComponent<ScreenGrayscaleAnimation>();
            FilterAnimation = GetComponent<ScreenFilterAnimation>();
        }

        void Start()
        {
            // Only transitions to true are handled; disable events are filtered out so turning one
            // component off never switches the other.
            Follow
                .EnableReactiveProperty
                .Where(x => x == true)
                .Select(x => Unit.Default)
                .Subscribe(ActivateFollowing);

            Presentation
                .EnableReactiveProperty
                .Where(x => x == true)
                .Select(x => Unit.Default)
                .Subscribe(ActivatePresentation);

            // The subscriptions above are made first so that these enable changes pass through the
            // handlers.
            Follow.enabled = true;
            Presentation.enabled = false;

            ShakeCameraRequester.Instance.ShakableCamera = this;
        }

        private void OnDestroy()
        {
            // The registration is compared by hash code, so a registration that has since been
            // taken by another controller is left alone.
            if(ShakeCameraRequester.Instance.ShakableCamera.GetHashCode() == GetHashCode())
            {
                ShakeCameraRequester.Instance.ShakableCamera = null;
            }
        }

        public void Shake(float duration, Vector2 vector, Vector2 count)
        {
            Follow.Shake(duration, vector, count);
        }

        public void CancelShake()
        {
            // All required components sit on this object, so this cancels every LeanTween tween
            // here, presentation moves included. Completion callbacks still run, so CameraFollow's
            // shake completion resets the offset and re-enables rotation.
            LeanTween.cancel(GetShakeContext(), true);
        }

        public GameObject GetShakeContext()
        {
            return Follow.gameObject;
        }

        private void ActivateFollowing(Unit unit)
        {
            Presentation.enabled = false;
        }

        private void ActivatePresentation(Unit unit)
        {
            Follow.enabled = false;
        }
    }
}

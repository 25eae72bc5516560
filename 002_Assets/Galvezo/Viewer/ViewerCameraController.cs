/*
 * Drives the viewer camera in one of two modes. In action mode the CameraFollow component moves
 * the camera and FixedUpdate does nothing. In the other mode FixedUpdate applies the field of view
 * to every child camera, updates the FollowCamera and places the transform with any shake offset.
 * Pinch zoom moves a ratio along a camera rail, and that ratio sets the relative camera position
 * and, past the rail's initial ratio, the view point height. The controller registers itself with
 * ShakeCameraRequester in Start, unregisters in OnDestroy, and sends each shake to the mode that
 * is active.
 */
using UnityEngine;
using Galvezo.Utility;
using Galvezo.Utility.Input;
using Galvezo.Scene.Action.Input;
using Galvezo.Effect;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Battle;
using Galvezo.Scene.Action;

namespace Galvezo.Viewer
{
    public class ViewerCameraController : MonoBehaviour, Camera.IShakableCamera
    {
        [SerializeField] private Camera.CameraFollow actionCamera;
        [SerializeField] private Camera.CameraParameter parameter;
        [SerializeField] private Camera.CameraRail cameraRail;
        Camera.FollowCamera lobbyCamera;
        Camera.ShakeCamera shakeCamera;

        /// <summary>
        /// Position along the rail. ZoomInOut keeps it within 0..1, but MoveOnRail stores whatever
        /// ratio it receives.
        /// </summary>
        float railRatio;

        private bool isActionCamera = true;
        /// <summary>
        /// Enabling or disabling the CameraFollow component here keeps the two modes from both
        /// moving the transform.
        /// </summary>
        public bool IsActionCamera
        {
            get { return isActionCamera; }
            set
            {
                actionCamera.enabled = value;
                isActionCamera = value;
            }
        }

        public bool EnableRotation { get; set; }
        public float RailRatio { get { return railRatio; } }

        private List<UnityEngine.Camera> cameras = new List<UnityEngine.Camera>();

        void Awake()
        {
            EnableRotation = true;

            var c = GetComponent<UnityEngine.Camera>();
            lobbyCamera = new Camera.FollowCamera(c, parameter);
            shakeCamera = new Camera.ShakeCamera(c.gameObject);
            // GetComponentsInChildren also returns the camera on this object, so its field of view
            // is updated as well.
            cameras = GetComponentsInChildren<UnityEngine.Camera>().ToList();
        }

        void Start()
        {
            // Runs after Awake has built the lobby and shake cameras, so shake requests coming in
            // from here on can be handled.
            railRatio = cameraRail.InitialRatio;
            Camera.ShakeCameraRequester.Instance.ShakableCamera = this;
        }

        void FixedUpdate()
        {
            if(IsActionCamera)
            {
                return;
            }

            for (var i = 0; i < cameras.Count; i++)
            {
                cameras[i].fieldOfView = parameter.FieldOfView;
            }
            lobbyCamera.Update(EnableRotation);
            SetPositionAndLookAt();
        }

        void OnDestroy()
        {
            // Clears the registration only if the registered camera still hashes to this instance,
            // so a camera registered later is left in place.
            if (Camera.ShakeCameraRequester.Instance.ShakableCamera.GetHashCode() == this.GetHashCode())
            {
                Camera.ShakeCameraRequester.Instance.ShakableCamera = null;
            }
        }

        /// <summary>
        /// Both modes get the target, and the transform snaps to the lobby camera's pose at once,
        /// before the current rail ratio is applied again.
        /// </summary>
        public void SetTarget(Transform target)
        {
            actionCamera.SetTarget(target);
            lobbyCamera.SetTarget(target);
            lobbyCamera.Update(EnableRotation);
            transform.position = lobbyCamera.CameraPosition;
            transform.LookAt(lobbyCamera.LookAtPoint);

            MoveOnRail(railRatio);
        }

        public void SetGestureEvent(GestureInput gestureInput)
        {
            gestureInput.ScaleTransformed += ZoomInOut;
        }

        /// <summary>
        /// Pinch scales within ±0.01 of 1 are ignored. Example: scale 1.02 moves the ratio up by
        /// 0.05, from 0.40 to 0.45. Scale 0.995 leaves it unchanged, but MoveOnRail is still
        /// called.
        /// </summary>
        public void ZoomInOut(float scale)
        {
            var delta = 0.05f;
            var under = 0.01f;

            if (scale > 1f + under)
            {
                railRatio = Mathf.Clamp01(railRatio + delta);
            }
            else if (scale < 1f - under)
            {
                railRatio = Mathf.Clamp01(railRatio - delta);
            }

            MoveOnRail(railRatio);
        }

        public void Shake(float duration, Vector2 vector, Vector2 count)
        {
            if (IsActionCamera)
            {
                actionCamera.Shake(duration, vector, count);
            }
            else
            {
                // A new shake is ignored while one is running. Rotation is turned off during the
                // shake and turned back on when it completes, followed by a forced update so the
                // camera settles where it belongs.
                if (shakeCamera.IsShaking)
                {
                    return;
                }
                EnableRotation = false;
                shakeCamera.Shake(duration, vector, count, () =>
                {
                    EnableRotation = true;
                    lobbyCamera.ForceUpdate(EnableRotation);
                    SetPositionAndLookAt();
                });
            }
        }

        public void CancelShake()
        {
            if (IsActionCamera)
            {
                LeanTween.cancel(actionCamera.gameObject, true);
            }
            else
            {
                shakeCamera.Cancel();
            }
        }

        public GameObject GetShakeContext()
        {
            return gameObject;
        }

        /// <summary>
        /// Above the initial ratio, the remaining part of the rail is rescaled to 0..1 and used to
        /// lerp the view point Y from maxViewPointY down to minViewPointY. Example: with an initial
        /// ratio of 0.5, a ratio of 0.75 gives adjust 0.5, which is halfway. At or below the
        /// initial ratio, ViewPoint is left as it was.
        /// </summary>
        public void MoveOnRail(float ratio)
        {
            railRatio = ratio;
            parameter.RelativePosition = cameraRail.GetPoint(ratio);

            if (ratio > cameraRail.InitialRatio)
            {
                var adjust = (ratio - cameraRail.InitialRatio) / (1 - cameraRail.InitialRatio);
                parameter.ViewPoint.Set(parameter.ViewPoint.x, Mathf.Lerp(cameraRail.maxViewPointY, cameraRail.minViewPointY, adjust), parameter.ViewPoint.z);
            }
        }

        void SetPositionAndLookAt()
        {
            // The shake offset is added to the lobby camera position, and the camera keeps looking
            // at the same point.
            transform.position = lobbyCamera.CameraPosition + shakeCamera.ShakeVelocity;
            transform.LookAt(lobbyCamera.LookAtPoint);
        }

        /// <summary>
        /// Returns the camera to the rail's initial ratio.
        /// </summary>
        public void ResetPosition()
        {
            railRatio = cameraRail.InitialRatio;
            MoveOnRail(railRatio);
        }

        public void ToggleCameraMode()
        {
            IsActionCamera = !IsActionCamera;
        }
    }
}

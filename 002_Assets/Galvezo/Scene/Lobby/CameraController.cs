/*
 * Drives a lobby camera that follows a target through a FollowCamera helper and slides along a
 * CameraRail, with its place on the rail held as a ratio. Awake builds the follower and gathers
 * the child cameras, and Start seeds the ratio from the rail's initial value. Each frame copies
 * the parameter's field of view onto the gathered cameras, advances the follower, and then places
 * and optionally aims this transform. Pinch gestures hooked up through SetGestureEvent change the
 * ratio in steps, and MoveOnRail writes the rail point into the CameraParameter that is shared
 * with the follower.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Galvezo.Utility.Input;
using Galvezo.Camera;

namespace Galvezo.Scene.Lobby
{
    [RequireComponent(typeof(UnityEngine.Camera))]
    public class CameraController : MonoBehaviour
    {
        [SerializeField]
        private CameraParameter parameter = null;

        [SerializeField]
        private CameraRail cameraRail = null;

        private FollowCamera followCamera;

        /// <summary>
        /// Position along the rail. ZoomInOut clamps it to 0..1, but MoveOnRail stores whatever
        /// ratio it is given.
        /// </summary>
        private float railRatio;

        public bool EnableRotation { get; set; }

        private List<UnityEngine.Camera> cameras = new List<UnityEngine.Camera>();

        public float RailRatio {
            get {
                return railRatio;
            }
        }

        private void Awake()
        {
            EnableRotation = true;
            followCamera = new FollowCamera(GetComponent<UnityEngine.Camera>(), parameter);
            // GetComponentsInChildren also searches this object, so the camera on this object is
            // included.
            cameras = GetComponentsInChildren<UnityEngine.Camera>().ToList();
        }

        private void Start()
        {
            // Until Start runs, railRatio is 0, so a SetTarget call made before then moves the
            // camera to the rail's zero point.
            railRatio = cameraRail.InitialRatio;
        }

        private void Update()
        {
            for (int i = 0; i < cameras.Count; i++) {
                cameras[i].fieldOfView = parameter.FieldOfView;
            }
            // The same rotation flag is passed here and checked in SetPositionAndLookAt, so the
            // follower and the transform agree on whether the view turns.
            followCamera.Update(EnableRotation);
            SetPositionAndLookAt();
        }

        private void OnDrawGizmosSelected()
        {
            if (parameter == null || !parameter.DrawGizmo)
            {
                return;
            }

            Gizmos.color = new Color(1.5f, 1.0f, 0.1f);
            Gizmos.DrawSphere(followCamera.LookAtPoint, 0.5f);
        }

        public void SetTarget(Transform target)
        {
            followCamera.SetTarget(target);
            // Updating once right away lets the transform snap to the new target in this call
            // instead of on the next frame.
            followCamera.Update(EnableRotation);

            transform.position = followCamera.CameraPosition;
            transform.LookAt(followCamera.LookAtPoint);
            // Reapplies the current ratio so the parameter's relative position matches the rail
            // after retargeting.
            MoveOnRail(railRatio);
        }

        public void ResetLookAt()
        {
            followCamera.ResetLookAt();
            transform.LookAt(followCamera.LookAtPoint);
        }

        public void SetGestureEvent(GestureInput gestureInput) {
            gestureInput.ScaleTransformed += this.ZoomInOut;
        }

        /// <summary>
        /// Treats scale as a pinch factor around 1. Within ±0.004 the ratio does not change, beyond
        /// that it moves by 0.05, and beyond ±0.03 it moves by 0.15, clamped to 0..1. Example: from
        /// a ratio of 0.5, a scale of 1.01 gives 0.55 and a scale of 0.95 gives 0.35.
        /// </summary>
        public void ZoomInOut(float scale) {
            float delta = 0.05f;
            float threashold = 0.004f;
            float threasholdFast = 0.03f;

            if (scale > 1 + threashold)
            {
                if (scale > 1 + threasholdFast) {
                    railRatio = Mathf.Clamp01(railRatio + delta * 3);
                } else {
                    railRatio = Mathf.Clamp01(railRatio + delta);
                }

            } else if (scale < 1 - threashold)
            {
                if (scale < 1 - threasholdFast) {
                    railRatio = Mathf.Clamp01(railRatio - delta * 3);
                } else {
                    railRatio = Mathf.Clamp01(railRatio - delta);
                }
            }

            // Runs even inside the dead zone, where it reapplies the unchanged ratio.
            MoveOnRail(railRatio);
        }

        public void ResetPosition() {
            railRatio = cameraRail.InitialRatio;
            MoveOnRail(railRatio);
        }

        /// <summary>
        /// Above the rail's initial ratio, t rescales the remaining span to 0..1, and the height
        /// passed to ViewPoint.Set is interpolated from maxViewPointY toward minViewPointY. At or
        /// below the initial ratio no height is set. Example: an initial ratio of 0.4 and a ratio
        /// of 0.7 give t = 0.3 / 0.6 = 0.5, the midpoint of the two heights.
        /// </summary>
        public void MoveOnRail(float ratio)
        {
            railRatio = ratio;
            parameter.RelativePosition = cameraRail.GetPoint(ratio);

            if (ratio > cameraRail.InitialRatio) {
                float t = (ratio - cameraRail.InitialRatio) / (1.0f - cameraRail.InitialRatio);
                parameter.ViewPoint.Set(parameter.ViewPoint.x, Mathf.Lerp(cameraRail.maxViewPointY, cameraRail.minViewPointY, t), parameter.ViewPoint.z);
            }
        }

        /// <summary>
        /// The position always follows the follower, but the aim changes only while rotation is
        /// enabled, so turning rotation off keeps the last orientation.
        /// </summary>
        private void SetPositionAndLookAt()
        {
            transform.position = followCamera.CameraPosition;
            if(EnableRotation)
            {
                transform.LookAt(followCamera.LookAtPoint);
            }
        }

        /// <summary>
        /// Re-collects the child cameras on every call, and copies the field of view only when it
        /// is positive.
        /// </summary>
        public void UpdateInEditMode()
        {
            if (parameter.FieldOfView > 0)
            {
                cameras = GetComponentsInChildren<UnityEngine.Camera>().ToList();
                for (int i = 0; i < cameras.Count; i++) {
                    cameras[i].fieldOfView = parameter.FieldOfView;
                }
            }

            EnableRotation = true;
            var editResult = FollowCamera.ForceUpdateInEditor(parameter);
            // ForceUpdateInEditor returns an optional pair of position and look-at point, and the
            // transform is left as it is when there is no value.
            if (editResult.HasValue)
            {
                transform.position = editResult.Value.Item1;
                transform.LookAt(editResult.Value.Item2);
            }

            LeanTween.drawBezierPath(Vector3.forward, new Vector3(0.5f,0.0f,0.0f), Vector3.left, new Vector3(0.0f,0.0f,0.5f), 0.0f);
        }
    }
}

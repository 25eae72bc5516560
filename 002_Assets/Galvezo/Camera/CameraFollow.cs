/*
 * Places this object on a sphere around a target. The two angles give the direction, distance
 * gives the radius, and offsetPosition shifts the centre. Each frame the position and a separate
 * look-at point move toward their goals by smoothing × deltaTime, and the object then faces that
 * look-at point. Shake adds a decaying sine offset through LeanTween and freezes the look-at point
 * until the shake completes. Enabling the component snaps it into place and raises onEnable, which
 * the reactive property created in Awake turns into the stream CameraController watches. Child
 * cameras get fieldOfView pushed every frame.
 */
using Galvezo.StageEditor;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Galvezo.Camera
{
    //カメラ変換生成クラス
    public class CameraFollow : MonoBehaviour, IEnableEventComponent
    {
        //回転量を補正したいか
        public bool EnableRotation { get; set; }

        public Transform target;
        //移動の滑らかさ
        public float smoothing = 5f;

        [SerializeField, Header("視野角の設定")]
        public float fieldOfView = 40;

        [SerializeField, Header("角度の設定"), Range(-179.99f, 179.99f)]
        public float horizontalAngle;

        [Header("視線を表示")]
        public bool drawGizmo = false;

        [SerializeField, Range(-89.99f, 89.99f)]
        public float verticalAngle = 45;

        //視点位置
        [SerializeField, Header("距離の設定")]
        public float distance = 25;

        [SerializeField, Header("位置補正（プレイヤーの少し上を基準にしたい時とかに使う）")]
        public Vector3 offsetPosition = new Vector3(0.0f, 2.0f, 0.0f);

        //エリア全域に発生するエフェクトの発生位置のオフセット
        [SerializeField, Header("エリア全域に発生するエフェクトの発生位置のオフセット")]
        public Vector3 allAreaEffectOffset = new Vector3(0f, 0f, 0f);

        private Vector3 lookAtPoint;

        /// <summary>
        /// World-space offset added on top of the computed position; only Shake changes it, and
        /// only its x and y.
        /// </summary>
        private Vector3 shakeVelocity = Vector3.zero;
        private List<UnityEngine.Camera> cameras = new List<UnityEngine.Camera>();

        private ComponentEnableReactiveProperty enableReactiveProperty;
        public ComponentEnableReactiveProperty EnableReactiveProperty{ get { return enableReactiveProperty; } }

        public event Action<bool> onEnable;

        void Awake()
        {
            EnableRotation = true;
            // Created in Awake, which Unity runs before the first OnEnable, so the initial enable
            // event is already observed.
            enableReactiveProperty = new ComponentEnableReactiveProperty(this);
        }

        void Start()
        {
            // Child cameras are collected once here; cameras added later are not driven by Update.
            cameras = GetComponentsInChildren<UnityEngine.Camera>().ToList();           
        }

        //追尾ターゲット設定用
        public void SetTarget(Transform target)
        {
            this.target = target;
            // Starts the smoothed look-at point at the new target, so it does not drift in from an
            // old point.
            this.lookAtPoint = target.position;
        }

        //エディタ上で見た目を調整する
        public void UpdateInEditMode()
        {
            // Start does not run on this component in edit mode, so the camera list is refreshed
            // here; a non-positive field of view is not applied.
            if (fieldOfView > 0)
            {
                cameras = GetComponentsInChildren<UnityEngine.Camera>().ToList();
                cameras.ForEach(c => c.fieldOfView = fieldOfView);
            }

            EnableRotation = true;
            UpdateTransform(true);
        }

        private void Update()
        {
            for(int i = 0; i < cameras.Count; i++)
            {
                cameras[i].fieldOfView = fieldOfView;
            }

            if (target != null)
            {
                UpdateTransform(false);
            }            
        }

        private void UpdateTransform(bool force = false)
        {
            if (target == null)
            {
                return;
            }

            // CalcCameraDirection points from the camera toward the target, so its negation points
            // outward. Example: horizontal 0, vertical 45 gives (0, 0.707, 0.707); with distance
            // 25 and offset (0, 2, 0) the camera ends at target + (0, 19.68, 17.68).
            Vector3 cameraDirection = -CalcCameraDirection(horizontalAngle, verticalAngle);

            if (force)
            {
                // Snaps straight to the goal and adds any shake offset; used on enable, after a
                // shake and in edit mode.
                transform.position = target.position + offsetPosition + (cameraDirection * distance) + shakeVelocity;

                // With rotation disabled, as during a shake, only the position moves; the look-at
                // point and orientation stay frozen.
                if (!EnableRotation)
                {
                    return;
                }
                lookAtPoint = target.position + offsetPosition;
            }
            else
            {
                // Vector3.Lerp clamps its factor to 0..1. With smoothing 5 at 60 fps the factor is
                // about 0.083, so the camera closes roughly 8% of the remaining gap each frame.
                // The shake offset is added after the blend.
                transform.position = Vector3.Lerp(transform.position, target.position + offsetPosition + (cameraDirection * distance), smoothing * Time.deltaTime) + shakeVelocity;

                if (!EnableRotation)
                {
                    return;
                }
                lookAtPoint = Vector3.Lerp(lookAtPoint, target.position + offsetPosition, smoothing * Time.deltaTime);
            }

            transform.LookAt(lookAtPoint);
        }

        public void ResetLookAt()
        {
            // Faces the raw target position without offsetPosition and leaves lookAtPoint
            // unchanged.
            transform.LookAt(target.position);
        }

        private void OnDrawGizmosSelected()
        {
            if (!drawGizmo)
            {
                return;
            }
            Gizmos.color = new Color(10, 1f, 0.1f);
            Gizmos.DrawSphere(lookAtPoint, 0.5f);

            Gizmos.color = new Color(0, 0.5f, 1f);
            GizmosUtility.DrawArrow(transform.position, lookAtPoint);
        }

        //カメラに対して正面を向くように入れ替える
        public void Invert()
        {
            // Turns the view by 180 degrees and wraps the result into -180..180. Example: 30
            // becomes 210, then -150; -100 becomes 80.
            this.horizontalAngle = (this.horizontalAngle + 180) % 360;
            if (this.horizontalAngle >= 180)
            {
                this.horizontalAngle -= 360;
            }

            // Mirroring x and z keeps the offset on the same side of the target as seen from the
            // turned camera.
            this.offsetPosition.x = -this.offsetPosition.x;
            this.offsetPosition.z = -this.offsetPosition.z;

        }

        public void Shake(float duration, Vector2 vector, Vector2 count)
        {
            // Any tween on this object blocks a new shake, including presentation moves, which
            // also run on this object.
            if (LeanTween.isTweening(this.gameObject))
            {
                return;
            }

            EnableRotation = false;
            // The tween runs 0 → duration over duration seconds, so the callback value is the
            // elapsed time. Estimated time makes the shake ignore Time.timeScale.
            LeanTween.value(this.gameObject, (time) =>
            {
                shakeVelocity.x = CalcShakeVelocity(duration, vector.x, count.x, time);
                shakeVelocity.y = CalcShakeVelocity(duration, vector.y, count.y, time);

            }, 0f, duration, duration).setOnComplete(() =>
            {
                // Clears the offset and snaps back, so the camera does not lerp in from the last
                // shaken spot.
                shakeVelocity = Vector3.zero;
                EnableRotation = true;
                UpdateTransform(true);
            }).setUseEstimatedTime(true);
        }

        /// <summary>
        /// The amplitude falls linearly from vector to 0 while the sine phase runs up to count × 4
        /// radians. Example: duration 1, vector 0.5, count 2, elapsed 0.25 gives 0.375 × sin(2) ≈
        /// 0.341.
        /// </summary>
        private float CalcShakeVelocity(float duration, float vector, float count, float elapsed)
        {
            var power = vector * (1f - (elapsed / duration));
            var cycle = Mathf.Sin((elapsed / duration) * count * 4f);
            return cycle * power;
        }

        /// <summary>
        /// Spherical coordinates from degrees. The vector is already unit length, and the result
        /// points from the camera toward the target. Example: horizontal 90, vertical 0 returns
        /// (-1, 0, 0).
        /// </summary>
        public Vector3 CalcCameraDirection(float horizontalAngle, float verticalAngle)
        {
            Vector3 direction = Vector3.zero;
            var vertical = verticalAngle * Mathf.Deg2Rad;
            var horizontal = horizontalAngle * Mathf.Deg2Rad;

            direction.x = Mathf.Sin(horizontal) * Mathf.Cos(vertical);
            direction.y = Mathf.Sin(vertical);
            direction.z = Mathf.Cos(horizontal) * Mathf.Cos(vertical);

            return -direction.normalized;
        }

        public Vector3 CalcPosition()
        {
            // The settled position without shake, matching the forced branch of UpdateTransform;
            // CameraPresentation blends toward it.
            return this.target.position + this.offsetPosition - this.CalcCameraDirection(this.horizontalAngle, this.verticalAngle) * this.distance;
        }

        public Vector3 CalcEulerAngles()
        {

            // A look rotation along the inward direction, with world up, gives the orientation the
            // settled camera has when it looks at target + offset.
            Quaternion rot = Quaternion.identity;
            var cameraAngle = this.CalcCameraDirection(this.horizontalAngle, this.verticalAngle);
            rot.SetLookRotation(cameraAngle);

            return rot.eulerAngles;
        }

        void OnEnable()
        {
            if (onEnable != null)
            {
                onEnable(true);
            }

            UpdateTransform(true);
        }

        void OnDisable()
        {
            if (onEnable != null)
            {
                onEnable(false);
            }
        }
    }
}

/*
 * Keeps a screen-space arrow turned toward a world position. Indicate stores the target and turns
 * the arrow; Awake also watches the main camera's position and rotation and re-aims at the stored
 * target whenever either changes. The angle comes from projecting the target to a point in front
 * of the camera, converting it to viewport coordinates and measuring it from the screen centre.
 * While the image is disabled the target is still tracked but the rotation is not updated until
 * Enable(true).
 */
namespace Galvezo.Scene.Action.Indication
{
	using System;
	using UniRx;
	using UnityEngine;
	using UnityEngine.UI;

	public class IndicationArrow : MonoBehaviour
	{
		// キャンバスだと直線同士が交わらないから原点からずらす。
		const float padding = 0.01f;

		/// <summary>
		/// Raised on every Indicate, including the re-aims caused by camera movement and while the
		/// image is hidden.
		/// </summary>
		public event Action onIndicate = () => { };

		IDisposable cameraPositionDisposable;
		IDisposable cameraRotationDisposable;

		Vector3 lastPosition = Vector3.zero;
		Image image;

		protected virtual void Awake()
		{
			// The prefab must have a child named "Image" carrying an Image component, and a main
			// camera must exist when Awake runs.
			this.image = this.transform.Find("Image").GetComponent<Image>();
			var cameraTransform = Camera.main.transform;
			// The observer checks the camera each frame; AddTo ties the subscription to this
			// component's lifetime.
			this.cameraPositionDisposable = cameraTransform.ObserveEveryValueChanged(x => x.position).Subscribe(x =>
			{
				Indicate(this.lastPosition);
			}).AddTo(this);

			this.cameraRotationDisposable = cameraTransform.ObserveEveryValueChanged(x => x.rotation).Subscribe(x =>
			{
				Indicate(this.lastPosition);
			}).AddTo(this);
		}

		public virtual void Indicate(Vector3 position)
		{
			// The target is saved even when hidden, so a later Enable(true) aims at the latest
			// position.
			this.lastPosition = position;
			this.onIndicate();

			if (!this.image.enabled)
			{
				return;
			}

			UpdateArrowPosition();
		}

		/// <summary>
		/// 矢印を非表示にし、一度非表示にすると戻らない
		/// </summary>
		public virtual void Remove()
		{
			// Unity's overloaded equality makes a destroyed component compare equal to null, so a
			// second Remove does not call Destroy again.
			if (this != null)
			{
				Destroy(this.gameObject);
			}
		}

		/// <summary>
		/// 画面の外にあるかどうか
		/// </summary>
		/// <returns><c>true</c>, if target outside camera was ised, <c>false</c> otherwise.</returns>
		public bool IsTargetOutsideCamera()
		{
			var position = Camera.main.WorldToViewportPoint(this.lastPosition);
			// Viewport coordinates run 0 to 1; anything within padding of an edge counts as
			// outside, e.g. x = 0.995 returns true.
			return position.x <= padding || position.x >= (1.0f - padding) || position.y <= padding || position.y >= (1.0f - padding);
		}

		/// <summary>
		/// 矢印有効無効化
		/// </summary>
		/// <param name="flag">If set to <c>true</c> flag.</param>
		public virtual void Enable(bool flag)
		{
			// Only a hidden-to-shown change refreshes the rotation, since Indicate skips it while
			// hidden.
			if (!this.image.enabled && flag)
			{
				UpdateArrowPosition();
			}

			this.image.enabled = flag;
		}

		/// <summary>
		/// 座標の更新
		/// </summary>
		private void UpdateArrowPosition()
		{
			var targetPoint = NearestViewportPoint();
			// The angle is measured from the screen centre: a point to the right (1, 0.5) gives
			// 90, a point above (0.5, 1) gives 180, and one to the left (0, 0.5) gives -90, which
			// becomes 270 below.
			var angleZ = Mathf.Atan2(targetPoint.x - 0.5f, 0.5f - targetPoint.y) * Mathf.Rad2Deg;
			if (angleZ < 0.0f)
			{
				angleZ += 360;
			}
			this.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angleZ));
		}

		// 視点から見てターゲットの画面端への座標を取得
		private Vector3 NearestViewportPoint()
		{
			var camera = Camera.main;
			var cameraTransform = camera.transform;

			Vector3 cameraForwardVector = cameraTransform.forward;
			// ProjectOnPlane removes the target's component along the camera's forward axis, using
			// a plane through the world origin.
			Vector3 projectedTargetPosition = Vector3.ProjectOnPlane(this.lastPosition, cameraForwardVector);

			// カメラの背後にターゲット(ローカルポジション)が来る場合があるので、レイとの干渉を防ぐ
			Vector3 localPosition = projectedTargetPosition - cameraTransform.position;
			float localLength = localPosition.magnitude;
			if (localLength > 1.0f)
			{
				// The offset is reduced to a unit direction and placed 100 units ahead of the
				// camera, so the point always projects in front of it; offsets of length 1 or less
				// are used without this change.
				projectedTargetPosition = localPosition.normalized + cameraTransform.position + (cameraForwardVector * 100);
			}

			var viewportpoint = camera.WorldToViewportPoint(projectedTargetPosition);
			return viewportpoint;
		}

		private void OnDestroy()
		{
			// Both camera subscriptions are released when the arrow is destroyed.
			this.cameraPositionDisposable.Dispose();
			this.cameraRotationDisposable.Dispose();
		}
	}
}

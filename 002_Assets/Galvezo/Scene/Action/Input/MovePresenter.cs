/*
 * Moves the local character from joystick drags, keyboard axes or auto-battle, recording the
 * active sources as Trigger flags. Gesture events start, track and finish a drag; the drag offset
 * from the touch origin is turned into a camera-relative direction and sent to the controller's
 * Mover at a clamped speed. Gesture handlers are attached only while auto mode is off, and
 * auto-battle drives UpdateAutoMove instead. The maximum speed follows the defaultSpeed property
 * for as long as the controller exists.
 */
namespace Galvezo.Scene.Action.Input
{
	using System;
	using Galvezo.Character.Avatar;
	using UniRx;
	using UnityEngine;
	using Galvezo.Utility.Input;

	public class MovePresenter : IDisposable
	{
		/// <summary>
		/// move関数を呼ぶ要因
		/// None	：	移動しない
		/// Touch	:	タッチで操作している時 ジョイスティック
		/// Keyboard:	キーボードで操作している時 robot前進 WASD
		/// Auto	:	オートバトルの時
		/// </summary>
		[Flags]
		public enum Trigger
		{
			None = 0,
			Touch = 1,
			Keyboard = 2,
			Auto = 4
		}

		// 移動の判定
		public Trigger trigger = Trigger.None;

		// 最大移動速度
		float defaultSpeed;

		// タッチの原点
		Vector2 center = Vector2.zero;

		// 移動
		OwnController controller;
		// ジョイスティック
		GestureInput gesture;
		Joystick joystick;
		
		/// <summary>
		/// Read once from the joystick's canvas at construction, so later canvas scale changes are
		/// not picked up.
		/// </summary>
		float scaleFactor;
		float rimRadius;

		public MovePresenter(GestureInput gesture, OwnController controller, FloatReactiveProperty defaultSpeed)
		{
			this.controller = controller;

			this.gesture = gesture;

			defaultSpeed.Subscribe(speed =>
			{
				this.defaultSpeed = speed;
			}).AddTo(controller);

			this.joystick = gesture.GetComponent<Joystick>();
			this.scaleFactor = joystick.parentCanvas.scaleFactor;
			this.rimRadius = joystick.rimRadius;
		}

		public void Reset()
		{
			// Resetting reuses the drag-completion path: it stops movement, hides the joystick and
			// clears the Touch flag; the coordinates are ignored.
			OnCompleteTransformed(0.0f, 0.0f);
		}

		public void Dispose()
		{
			UnregisterEvent();
		}

		public void ChangeAutoMode(bool enable)
		{
			if (enable)
			{
				UnregisterEvent();
				return;
			}

			// Unregistering first keeps repeated calls with false from attaching the handlers
			// twice.
			UnregisterEvent();
			RegisterEvent();
		}

		private void RegisterEvent()
		{
			this.gesture.Pressed += TouchBegan;
			this.gesture.Released += TouchEnded;
			this.gesture.TransformStarted += OnStartTransformed;
			this.gesture.Transformed += OnTransformed;
			this.gesture.TransformCompleted += OnCompleteTransformed;
		}

		private void UnregisterEvent()
		{
			this.gesture.Pressed -= TouchBegan;
			this.gesture.Released -= TouchEnded;
			this.gesture.TransformStarted -= OnStartTransformed;
			this.gesture.Transformed -= OnTransformed;
			this.gesture.TransformCompleted -= OnCompleteTransformed;
		}

		// 移動方向の更新
		public void UpdateMove(Vector2 input)
		{
			// The camera's forward is flattened onto the ground plane and renormalized, so camera
			// pitch does not shrink forward movement.
			Vector3 forwardXZ = Vector3.Scale(Camera.main.transform.forward, new Vector3(1, 0, 1)).normalized;
			Vector3 moving = input.y * forwardXZ + input.x * Camera.main.transform.right;
			Move(moving);
		}

		private void Move(Vector3 moving)
		{
			if (!controller.IsMove())
			{
				return;
			}
			// Example: a default speed of 5 with a run speed of 3 gives 15, which is clamped down
			// to 12.291.
			var speed = Mathf.Clamp(this.defaultSpeed * controller.RunSpeed, 0.0f, 12.291f);
			controller.Mover.Move(moving, 0.0f, speed);
		}

		public void Stop()
		{
			if (controller.Mover != null && controller.IsMove())
			{
				controller.Mover.Stop();
			}
		}

		public void UpdateAutoMove(Vector3 moving)
		{
			if (!controller.IsMove())
			{
				// While the controller cannot move, the Auto flag is cleared and a zero move is
				// sent rather than calling Stop.
				this.trigger &= ~Trigger.Auto;
				controller.Mover.Move(Vector3.zero, 0.0f, 0.0f);
				return;
			}
			this.trigger |= Trigger.Auto;
			Move(moving);
		}

		/// <summary>
		/// AutoMoveを避ける場合に呼ぶ。移動状態を解除する
		/// </summary>
		public void StopAutoMove()
		{
			// AutoMoveを解除
			this.trigger &= ~Trigger.Auto;
			Stop();
		}

		private void UpdateKeyboardMove(Vector2 axis)
		{
			if (this.Vector2Equal(axis, Vector2.zero))
			{
				// Updateで実行されてしまうので、移動状態を解除してからStopする
				if ((this.trigger & Trigger.Keyboard) == Trigger.Keyboard)
				{
					// The flag is cleared before Stop so later zero-axis calls skip Stop.
					this.trigger &= ~Trigger.Keyboard;
					Stop();
				}
				return;
			}

			this.trigger |= Trigger.Keyboard;
			UpdateMove(axis);
		}

		private bool Vector2Equal(Vector2 rhs, Vector2 lhs)
		{
			// Approximate comparison treats tiny axis noise as no input.
			return Mathf.Approximately(rhs.x, lhs.x) && Mathf.Approximately(rhs.y, lhs.y);
		}

		private void TouchBegan()
		{
			// AIにより走ってる場合止まるために呼ぶ
			if (controller.IsMove())
			{
				// Stops a move already in progress, such as one started by the AI, before the
				// touch takes over.
				Stop();
			}
			this.trigger |= Trigger.Touch;
		}

		private void TouchEnded()
		{
			this.trigger &= ~Trigger.Touch;
			this.joystick.enabled = false;
		}

		private void OnStartTransformed(float x, float y)
		{
			// タッチした状態で新しい方向へ向かう事が出来るのでタッチの原点を更新
			this.center.Set(x, y);
			// The joystick is shown at the point where the drag began.
			this.joystick.enabled = true;
			this.joystick.SetPosition(this.center);
			this.trigger |= Trigger.Touch;
		}

		private void OnTransformed(float x, float y)
		{
			var touchPosition = Vector2.zero;
			var moveVec = Vector2.zero;

			// Joystickの赤丸が動いているので今どこをドラッグしているか
			touchPosition.Set(x, y);
			//中心点からドラッグするとキャラクターが動く仕組み
			moveVec.Set(this.center.x - touchPosition.x, this.center.y - touchPosition.y);

			// moveVec points from the touch back to the origin, so negating it gives the drag
			// direction that UpdateMove receives.
			UpdateMove(-moveVec);
			this.joystick.SetStickPosition(touchPosition);

			// ターゲットマーカーのドラッグ半径を決める
			if (moveVec.magnitude > this.rimRadius * this.scaleFactor)
			{
				var limitvec = (Vector3)moveVec.normalized;

				// ターゲットマーカーの位置を半径内におく
				this.center = (Vector3)touchPosition + limitvec * this.rimRadius * this.scaleFactor;
				this.joystick.SetRimPosition(this.center);
			}
		}

		private void OnCompleteTransformed(float x, float y)
		{
			Stop();
			this.joystick.enabled = false;
			this.trigger &= ~Trigger.Touch;
		}
	}
}

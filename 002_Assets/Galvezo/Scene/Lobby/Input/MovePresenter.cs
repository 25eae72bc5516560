/*
 * Turns touch drags and keyboard axes into camera-relative movement of a Mover and drives an
 * on-screen joystick. A drag start records an anchor point. Later drag updates move the character
 * by the pointer's offset from that anchor and pull the anchor along once the pointer passes the
 * rim. Completion or Reset stops the mover and hides the joystick. Enable gates only the movement,
 * not the joystick visuals.
 */
using System;
using UnityEngine;

using UniRx;
using Galvezo.Utility.Input;
using Galvezo.Character.Moving;


namespace Galvezo.Scene.Lobby.Input
{
	public class MovePresenter
	{
		/// <summary>
		/// Bit flags, so several sources can be active at once; IsOperated counts only Touch and
		/// Keyboard, not Auto.
		/// </summary>
		[Flags]
		public enum Trigger
		{
			None	= 0,
			Touch	= 1 << 0,
			Keyboard = 1 << 1,
			Auto = 1 << 2,
		}

		private Mover			mover;
		private float			defaultSpeed;
		
		private Vector2 		center = Vector2.zero;
		private Joystick		joystick;
		private float			scaleFactor;
		private float			rimRadius;

		private int				startTransformedFrameCount;
		private bool			startTransformed;

		public Trigger			trigger;

		public MovePresenter(GestureInput gesture, Mover mover, ReadOnlyReactiveProperty<float> defaultSpeed)
		{
			this.mover 					= mover;
			// Tracks the speed property; the subscription ends when the mover's GameObject is
			// destroyed.
			defaultSpeed
				.Subscribe(speed => this.defaultSpeed = speed)
				.AddTo(mover.gameObject);

			joystick = gesture.GetComponent<Joystick>();
			// Canvas scale and rim radius are cached once here.
			scaleFactor = joystick.parentCanvas.scaleFactor;
			rimRadius = joystick.rimRadius;

			gesture.Pressed += TouchBegan;
			gesture.Released += TouchEnded;
			gesture.TransformStarted += OnStartTransformed;
			gesture.Transformed += OnTransformed;
			gesture.TransformCompleted += OnCompleteTransformed;
			gesture.TransformResumed += OnResumeTransformed;
			gesture.TransformInterrupted	+= OnInterruptTransformed;
		}

		public bool IsOperated
		{
			get
			{
				var operateTrigger = (Trigger.Touch | Trigger.Keyboard);
				return (trigger & operateTrigger) != 0;
			}
		}

		public bool Enable
		{
			get; set;
		}

		#region Public Method
		public void Reset()
		{
			OnCompleteTransformed(0f, 0f);
		}
		public void UpdateMove(UnityEngine.Vector2 input)
		{
			// Forward is flattened to the ground plane and renormalized, so camera pitch does not
			// shrink forward input; input.x uses the camera's right vector as is.
			var cameraForwardFlat	= Vector3.Scale(UnityEngine.Camera.main.transform.forward, new Vector3(1, 0, 1)).normalized;
			var moving				= input.y * cameraForwardFlat + input.x * UnityEngine.Camera.main.transform.right;
			Move(moving);
		}
		#endregion

		#region Private Method
		private void UpdateKeyboardMove(Vector2 axis)
		{
			if (Vector2Equal(axis, Vector2.zero))
			{
				//move key up
				if ((trigger & Trigger.Keyboard) == Trigger.Keyboard)
				{
					trigger ^= Trigger.Keyboard;
					Stop();
				}
			}
			else
			{
				trigger |= Trigger.Keyboard;
				UpdateMove(axis);
			}
		}

		bool Vector2Equal(Vector2 rhs, Vector2 lhs) => Mathf.Approximately(rhs.x, lhs.x) && Mathf.Approximately(rhs.y, lhs.y);

		private void Move(Vector3 moving)
		{
			mover.Move(moving,0,defaultSpeed);
		}

		public void Stop()
		{
			if (mover.IsSkill) return;
			mover.Stop();
		}

		private void TouchBegan()
		{
			if (!mover.IsSkill)
				Stop();

			trigger |= Trigger.Touch;
		}

		private void TouchEnded()
		{
			trigger &= ~Trigger.Touch;
			joystick.enabled = false;
		}

		private void OnStartTransformed(float x, float y)
		{
			center.Set(x, y);

			trigger |= Trigger.Touch;

			startTransformedFrameCount = Time.frameCount;
			startTransformed = true;
		}

		private void OnResumeTransformed() => joystick.enabled = true;

		private void OnInterruptTransformed() => joystick.enabled = false;

		private void OnTransformed(float x, float y)
		{
			// Drag updates in the same frame as the start are ignored, so the joystick first
			// appears one frame later.
			if (startTransformedFrameCount >= Time.frameCount) return;

			if (startTransformed)
			{
				joystick.enabled = true;
				joystick.SetPosition(center);
				startTransformed = false;
			}

			var direction		= Vector2.zero;
			Vector2 currentPosition = Vector2.zero;
			currentPosition.Set(x, y);
			// direction points from the pointer back to the anchor, so it is negated below to move
			// toward the drag.
			direction.Set(center.x-currentPosition.x, center.y-currentPosition.y);

			//Update Move
			if (Enable)
			{
				UpdateMove(-direction);
			}

			joystick.SetStickPosition(currentPosition);

			// Example: rimRadius 100 and scaleFactor 2 give a 200 limit; with the anchor at (0,0)
			// and the pointer at (300,0), the anchor moves to (100,0), 200 behind the pointer.
			if (direction.magnitude > rimRadius * scaleFactor)
			{
				var normalizedDirection = (Vector3)direction.normalized;
				center	= currentPosition + (Vector2)(normalizedDirection * rimRadius * scaleFactor); 	// Keep pointer in rim
				joystick.SetRimPosition(center);
			}
		}

		private void OnCompleteTransformed(float x, float y)
		{
			Stop();
			
			startTransformedFrameCount	= 0;
			startTransformed			= false;

			joystick.enabled			= false;

			trigger						&= ~Trigger.Touch;
		}
		#endregion
	}
}

/*
 * Moves a character along a circular arc during a skill, paced by a stream of elapsed-time values.
 * The constructor stops the mover, hooks pause and resume, and waits on the stream until the
 * scaled start time. StartToMove then places a circle centre ahead of the character, works out the
 * starting angle on that circle and subscribes UpdateToMove for the scaled duration. Each tick
 * issues one tangent step. Finish runs when that window completes, when UpdateToMove finds no
 * mover, or from Cancel; it clears the curve flag, stops the mover, applies the correcting angle
 * and detaches every subscription.
 */
using System;
using UnityEngine;
using Galvezo.Character.Status;
using Galvezo.Character.Moving;
using UniRx;
using static Galvezo.Battle.Skill.ServiceUpdatable;
using SolteRex;

namespace Galvezo.Battle.Skill
{
	public class CurveMover : ICancelable, IResumable
	{
		protected Broadcaster SkillInstance;
		protected Mover Mover;
		protected CharacterState CharacterState;

		protected TimeSpan Shift;
		protected SkillCurveMovingSetting Moving;
		protected TimeSpan StartTime;
		protected TimeSpan DurationTime;
		protected System.IObservable<TimeSpan> Updatable;
		protected UpdatableEvents UpdatableEvents;
		protected PlayerSkillType SkillType;

		protected CompositeDisposable StartDisposable;
		protected CompositeDisposable FinishDisposable;

		protected Vector3 InitialPosition;
		protected Vector3 TargetPosition;
		protected float InitialAngle;
		protected float AngularVelocity;
		protected float elapsedSeconds;

		public CurveMover(Broadcaster skillInstance, SkillCharacter character, SkillCurveMovingSetting moving, System.IObservable<TimeSpan> updatable, UpdatableEvents updatableEvents, float playSpeed, PlayerSkillType skillType)
		{
			this.SkillInstance = skillInstance;
			this.SkillInstance.Subscribe(this);

			this.Mover = character.Controller.Mover;
			CharacterState = character.State;

			this.Moving = moving;
			// Setting times are divided by play speed, so a 1.0 s start at speed 2 becomes 0.5 s
			// on the stream.
			this.StartTime = TimeSpan.FromSeconds(moving.StartTime / playSpeed);
			this.DurationTime = TimeSpan.FromSeconds(moving.DurationTime / playSpeed);
			this.Updatable = updatable;
			this.UpdatableEvents = updatableEvents;
			this.SkillType = skillType;

			Mover.StopWithSkill();

			this.UpdatableEvents.OnPause += Pause;
			this.UpdatableEvents.OnResume += Resume;

			StartDisposable = new CompositeDisposable();
			// The first tick at or past StartTime calls StartToMove, which disposes this
			// subscription, so the arc is set up only once.
			Updatable
				.SkipWhile(span => span < StartTime)
				.Subscribe(span =>
				{
					StartToMove();
				})
				.AddTo(StartDisposable);
		}

		void StartToMove()
		{
			if (StartDisposable != null)
			{
				StartDisposable.Dispose();
				StartDisposable = null;
			}

			if (Mover == null)
			{
				return;
			}
			if (Moving.IsThrough)
			{
				CharacterState.CollisionLayer.SetNonCollidedLayer();
			}

			// The mover is re-angled to its own current yaw before the arc starts, and that yaw
			// fixes the direction of the centre.
			var correction = Mover.transform.localEulerAngles.y;
			Mover.ReangleImmediate(correction);

			// A zero or negative duration finishes at once, so a pass-through layer set just above
			// is restored in the same call.
			if (Moving.DurationTime <= 0f)
			{
				Finish();
				return;
			}

			InitialPosition = Mover.transform.position;
			InitialPosition.y = 0f;
			// Vector3.back * -1 is forward, so the centre lies Distance ahead along the current
			// yaw; at yaw 90 with Distance 3 it sits 3 units along +x.
			TargetPosition = Quaternion.Euler( 0f, correction, 0f ) * Vector3.back * -1f * Moving.Distance + Mover.transform.position;
			TargetPosition.y = 0f;

			var toCenter = InitialPosition - TargetPosition;

			// Angle of the centre-to-character vector in the XZ plane, kept in [0, 360); at yaw 0
			// that vector is (0, 0, -3), atan2 gives -90 and the result becomes 270.
			InitialAngle = Mathf.Rad2Deg * Mathf.Atan2(toCenter.z, toCenter.x);
			if (InitialAngle < 0f)
			{
				InitialAngle += 360f;
			}
			// Degrees per second over the scaled duration, signed by CentralAngle; 180 over 0.5 s
			// gives 360.
			AngularVelocity = Moving.CentralAngle / (float)DurationTime.TotalSeconds;
			CharacterState.IsCurveMoving.Value = true;

			elapsedSeconds = 0.0f;

			FinishDisposable = new CompositeDisposable();
			Updatable
				.TakeWhile(span => span < StartTime + DurationTime)
				.Subscribe(UpdateToMove, Finish)
				.AddTo(FinishDisposable);
		}

		void UpdateToMove(TimeSpan time)
		{
			// Seconds since the scaled start, so at the first tick the angle is close to
			// InitialAngle.
			var seconds = (float)(time.TotalSeconds - StartTime.TotalSeconds);

			// beforeAngle uses the previous tick's seconds, so before and after are consecutive
			// points and their difference is this tick's step.
			var beforeAngle = InitialAngle + AngularVelocity * elapsedSeconds;
			var angle = InitialAngle + AngularVelocity * seconds;
			var radius = Moving.Distance;

			var target = TargetPosition;
			target.y = 0f;

			Vector3 before;
			Vector3 after;
			float forwardAngle;
			// A negative velocity mirrors both points through the centre and drops the 180-degree
			// offset on the yaw.
			if (AngularVelocity < 0f)
			{
				before = target - new Vector3(radius * Mathf.Cos(Mathf.Deg2Rad * beforeAngle), 0f, radius * Mathf.Sin(Mathf.Deg2Rad * beforeAngle));
				after = target - new Vector3(radius * Mathf.Cos(Mathf.Deg2Rad * angle), 0f, radius * Mathf.Sin(Mathf.Deg2Rad * angle));
				var toAfter = before - TargetPosition;
				forwardAngle = Quaternion.LookRotation(toAfter).eulerAngles.y;
			}
			else
			{
				before = target + new Vector3(radius * Mathf.Cos(Mathf.Deg2Rad * beforeAngle), 0f, radius * Mathf.Sin(Mathf.Deg2Rad * beforeAngle));
				after = target + new Vector3(radius * Mathf.Cos(Mathf.Deg2Rad * angle), 0f, radius * Mathf.Sin(Mathf.Deg2Rad * angle));
				var toAfter = before - TargetPosition;
				forwardAngle = Quaternion.LookRotation(toAfter).eulerAngles.y + 180f;
			}
			if (Mover == null)
			{
				Finish();
				return;
			}
			Mover.ReangleImmediate(forwardAngle);
			// The speed argument is the tangential speed r·ω in radians; Distance 3 at 360 deg/s
			// gives about 18.85.
			Mover.Move((after - before).normalized, forwardAngle, Moving.Distance * AngularVelocity * Mathf.Deg2Rad, true, false, false);

			// Stored so the next tick's beforeAngle starts where this step ended.
			this.elapsedSeconds = seconds;
		}

		public void Finish()
		{
			if (CharacterState != null)
			{
				CharacterState.IsCurveMoving.Value = false;
			}
			if (this.Mover != null)
			{
				Mover.Stop();
				if (Moving.IsThrough)
				{
					CharacterState.CollisionLayer.SetOriginalLayer();
				}

				// Adds the setting's correcting angle to whatever yaw the arc left the character
				// at.
				this.Mover.ReangleImmediate(this.Mover.transform.localEulerAngles.y + Moving.CorrectingAngle);
			}

			// Every release step checks for null first, so the several paths that reach Finish do
			// not dispose anything twice.
			if (StartDisposable != null)
			{
				StartDisposable.Dispose();
				StartDisposable = null;
			}

			if (FinishDisposable != null)
			{
				FinishDisposable.Dispose();
				FinishDisposable = null;
			}

			UpdatableEvents.OnPause -= Pause;
			UpdatableEvents.OnResume -= Resume;

			this.SkillInstance.Unsubscribe(this);
		}

		/// <summary>
		/// Hit, down and stun leave the arc running; untargeting ends only Active skills; any other
		/// reason ends it.
		/// </summary>
		public virtual void Cancel(SkillCancelReason reason)
		{
			switch (reason)
			{
				case SkillCancelReason.CanceledByHit:
				case SkillCancelReason.CanceledByDown:
				case SkillCancelReason.CanceledByStunt:
					{
						break;
					}
				case SkillCancelReason.CanceledByUnTargeting:
					{
						if (SkillType == PlayerSkillType.Active)
						{
							Finish();
						}
						break;
					}
				default:
					{
						Finish();
						break;
					}
			}
		}

		public void Resume()
		{
			this.Mover.Pause = false;
		}

		/// <summary>
		/// Pause freezes the mover for the length of the pause and ignores the duration.
		/// </summary>
		public void Pause(TimeSpan duration)
		{
			this.Mover.Pause = true;
		}
	}
}

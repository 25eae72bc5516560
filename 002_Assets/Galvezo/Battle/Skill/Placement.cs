/*
 * Places a stationary attack at a fixed position and rotation for a set time. It registers on both
 * the skill broadcaster and an action broadcaster created under an ID that joins the instance and
 * action IDs. After the scaled start time, Place spawns an Effect at the position plus the rotated
 * offset, if an effect ID is set, and schedules Finish. Finish removes the effect, disposes the
 * timers and unregisters from both broadcasters, and Cancel picks the reasons that end the
 * placement early.
 */
using System;
using UnityEngine;
using SolteRex;
using UniRx;
using Galvezo.UniRxExtension;

namespace Galvezo.Battle.Skill
{
	public class Placement : ICancelable
	{
		protected Broadcaster SkillInstance;
		protected Broadcaster ActionBroadcaster;

		protected PlacementAttackType Setting;
		protected Vector3 position;
		protected Quaternion rotation;
		protected float startTime;
		protected float durationTime;
		protected Vector3 offset;
		protected Effect effect;

		protected System.IObservable<TimeSpan> updatable;

		protected CompositeDisposable disposables;

		protected ServiceUpdatable.UpdatableEvents updatableEvents;
		protected float playSpeed;

		protected PlayerSkillType skillType;

		public Placement(SkillInstanceID instanceID, SkillActionID actionID, Broadcaster skillInstance, PlacementAttackType setting, Vector3 position, Quaternion rotation, float startTime, float durationTime, Vector3 offset, System.IObservable<TimeSpan> updatable, ServiceBroadcasterList actionBroadcasterList, ServiceUpdatable.UpdatableEvents updatableEvents, float playSpeed, PlayerSkillType skillType)
		{
			this.SkillInstance = skillInstance;
			this.SkillInstance.Subscribe(this);

			var instId = InstanceIDIssuer.Issue(instanceID, actionID);
			ActionBroadcaster = actionBroadcasterList.CreateItem(instId);
			ActionBroadcaster.Subscribe(this);

			this.Setting = setting;
			this.position = position;
			this.rotation = rotation;
			// Only the start is scaled; the duration stays in stream seconds, so start 2, duration
			// 3 at speed 2 ends at 1 + 3 = 4 s.
			this.startTime = startTime / playSpeed;
			this.durationTime = durationTime;
			this.offset = offset;

			this.updatable = updatable;
			this.disposables = new CompositeDisposable();

			this.updatableEvents = updatableEvents;
			this.playSpeed = playSpeed;

			this.skillType = skillType;

			updatable
				.ToTimer(TimeSpan.FromSeconds(this.startTime))
				.Subscribe(_ =>
				{
					this.Place();
				})
				.AddTo(disposables);
		}

		void Place()
		{
			if (!string.IsNullOrEmpty(Setting.EffectID))
			{
				// The effect starts at once and lasts as long as the placement, and both of its
				// keep flags are set.
				var effectSetting = new SkillEffectSetting
									{
										LaunchEffectID = Setting.EffectID,
										KeepAfterLogoutOrDown = true,
										KeepAfterSkillDerivation = true,
										StartTime = 0,
										DurationTime = durationTime,
									};
				// The fresh broadcaster keeps skill cancels from reaching the effect directly; it
				// ends on its own timer or through this Finish. The delegate overload parents it
				// under the fixed effect root.
				effect = new Effect(new Broadcaster(), effectSetting,
									() => new Effect.Transform { position = position + (rotation * offset), rotation = rotation },
									updatable, updatableEvents, playSpeed, skillType, false);
			}

			// Fires at the scaled start plus the unscaled duration, both on the same stream.
			updatable
				.ToTimer(TimeSpan.FromSeconds(startTime + durationTime))
				.Subscribe(span =>
				{
					this.Finish();
				})
				.AddTo(disposables);
		}

		public void Finish()
		{
			if (effect != null)
			{
				effect.Finish();
			}

			if (disposables != null)
			{
				disposables.Dispose();
				disposables = null;
			}
			this.SkillInstance.Unsubscribe(this);
			this.ActionBroadcaster.Unsubscribe(this);
		}

		/// <summary>
		/// Moving keeps the placement. The listed reasons end it, untargeting ends only Active
		/// skills, and any other reason, such as CanceledByDown, leaves it in place.
		/// </summary>
		public virtual void Cancel(SkillCancelReason reason)
		{
			switch (reason)
			{
				case SkillCancelReason.CanceledByMoving:
                    break;
				case SkillCancelReason.WazaExecute:
				case SkillCancelReason.WazaExecuteByOtherPlayer:
				case SkillCancelReason.CanceledByStunt:
				case SkillCancelReason.CanceledByHit:
				case SkillCancelReason.Logout:
				case SkillCancelReason.CanceledBySkillSet:
				case SkillCancelReason.Derivation:
				case SkillCancelReason.CanceledByMap:
				case SkillCancelReason.CanceledByOverflow:
					Finish();
					break;
				case SkillCancelReason.CanceledByUnTargeting:
					{
						if (skillType == PlayerSkillType.Active)
						{
							Finish();
						}
						break;
					}
				default:
					break;
			}
		}
	}
}

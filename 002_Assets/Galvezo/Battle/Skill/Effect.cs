/*
 * Spawns a skill's visual effect at a timed offset and removes it after its duration, paced by the
 * skill's time stream. The first two constructors feed the last, which does nothing when the
 * parent is missing or the duration is not positive. Otherwise it registers with the broadcaster
 * and, if an effect ID is set, schedules Start at the scaled start time. Start generates the
 * object through Generator, fast-forwards it when the timer fired late and schedules Finish at the
 * scaled end. Cancel finishes or keeps the effect by reason and setting flags. SkillExtension
 * marks which skill triggers need their transform adjusted.
 */
using System;
using Diag = System.Diagnostics;
using System.Linq;
using UnityEngine;
using Galvezo.Effect;
using Galvezo.Character.Animation;
using Galvezo.UniRxExtension;
using UniRx;
using static Galvezo.Battle.Skill.ServiceUpdatable;
using SolteRex;

namespace Galvezo.Battle.Skill
{
	public class Effect : ICancelable, IResumable
	{
		/// <summary>
		/// Position and rotation pair returned by the offset delegate; it shadows
		/// UnityEngine.Transform inside this class, hence the full name on Parent.
		/// </summary>
		public struct Transform
		{
			public Vector3 position;
			public Quaternion rotation;
		}

		protected Broadcaster SkillInstance;

		protected SkillEffectSetting Setting;
		protected UnityEngine.Transform Parent;
		protected Func<Transform> Offset;
		protected System.IObservable<TimeSpan> Updatable;
		protected EffectController EffectRoot;

		protected UniRx.CompositeDisposable disposable;

		protected float PlaySpeed;

		protected ServiceUpdatable.UpdatableEvents UpdatableEvents;
		protected PlayerSkillType SkillType;

		/// <summary>
		/// スキルに依存しない単体でのスキル(溜め弾丸など)にするかどうか
		/// </summary>
		protected bool IsStandAloneSkill;

		/// <summary>
		/// Parents the effect under Generator.FixedEffectRoot.
		/// </summary>
		public Effect(Broadcaster skillInstance, SkillEffectSetting effect, Func<Transform> offset, System.IObservable<TimeSpan> updatable, UpdatableEvents events, float playSpeed, PlayerSkillType skillType, bool isStandAloneSkill = false)
			: this(skillInstance, effect, Generator.FixedEffectRoot.gameObject, offset, updatable, events, playSpeed, skillType, isStandAloneSkill)
		{
		}

		/// <summary>
		/// Uses the setting's OffsetX/Y/Z with no rotation; the delegate is only read when Start
		/// runs.
		/// </summary>
		public Effect(Broadcaster skillInstance, SkillEffectSetting effect, GameObject parent, System.IObservable<TimeSpan> updatable, UpdatableEvents events, float playSpeed, PlayerSkillType skillType)
			: this(skillInstance, effect, parent,
					() => new Transform { position = new Vector3(effect.OffsetX, effect.OffsetY, effect.OffsetZ), rotation = Quaternion.identity },
					updatable, events, playSpeed, skillType
					)
		{
		}

		public Effect(Broadcaster skillInstance, SkillEffectSetting effect, GameObject parent, Func<Transform> offset, System.IObservable<TimeSpan> updatable, UpdatableEvents events, float playSpeed, PlayerSkillType skillType, bool isStandAloneSkill = false)
		{
			// In this case nothing is subscribed, so the instance never receives Cancel or pause
			// events.
			if (parent == null || effect.DurationTime <= 0.0)
			{
				return;
			}

			this.SkillInstance = skillInstance;
			this.SkillInstance.Subscribe(this);

			this.Setting = effect;
			this.Parent = parent.transform;
			this.Offset = offset;
			this.Updatable = updatable;
			this.PlaySpeed = playSpeed;

			UpdatableEvents = events;
			SkillType = skillType;

			IsStandAloneSkill = isStandAloneSkill;

			//エフェクトのDurationTimeがゲーム時間を超える場合は消さないようにする
			var duration = effect.DurationTime;
			var max = TimeSpan.MaxValue;
			// TimeSpan.FromSeconds throws for values beyond TimeSpan.MaxValue, so a duration that
			// large cannot be turned into a timer.
			if (duration >= (float)max.TotalSeconds)
			{
				effect.DurationTime = 0f;
			}

			// Without an effect ID no timer or pause hook is set, and the instance stays
			// registered with the broadcaster until Cancel finishes it.
			if (!string.IsNullOrEmpty(effect.LaunchEffectID))
			{
				disposable = new CompositeDisposable();
				Updatable
					.ToTimer(TimeSpan.FromSeconds(effect.StartTime / PlaySpeed))
					.Subscribe(x =>
					{
						Start(x);
					})
					.AddTo(disposable);
				if (UpdatableEvents != null)
				{
					UpdatableEvents.OnPause += Pause;
					UpdatableEvents.OnResume += Resume;
				}
			}
		}

		protected void Start(TimeSpan time)
		{
			var offset = Offset();
			EffectRoot = Generator.Generate(Setting.LaunchEffectID, Parent, offset.position, offset.rotation);

			if (EffectRoot == null)
			{
				Finish();
				return;
			}
			EffectRoot.PlaySpeed = PlaySpeed;
			// If the timer value lags the start by more than about one 60 fps frame, the effect is
			// skipped ahead by the lag; at start 1, speed 1 and time 1.5 it skips 0.5 s.
			if (time > TimeSpan.FromSeconds(Setting.StartTime + 0.01666667f))
			{
				EffectRoot.Skip((float)time.TotalSeconds - Setting.StartTime / PlaySpeed);
			}
			if (Setting.DurationTime > 0f)
			{
				disposable = new CompositeDisposable();
				// Ends at (StartTime + DurationTime) / PlaySpeed on the stream; 1 + 2 at speed 2
				// gives 1.5 s.
				Updatable
					.ToTimer(TimeSpan.FromSeconds((Setting.StartTime + Setting.DurationTime) / PlaySpeed))
					.Subscribe(x =>
					{
						Finish();
					})
					.AddTo(disposable);
			}
		}

		/// <summary>
		/// Sets position relative to the parent but rotation in world space; does nothing before
		/// Start or after Finish.
		/// </summary>
		public void UpdatePosition(Vector3 position, Quaternion rotation)
		{
			if (EffectRoot != null)
			{
				EffectRoot.transform.localPosition = position;
				EffectRoot.transform.rotation = rotation;
			}
		}

		/// <summary>
		/// Each step checks for null first, so later calls repeat only the unsubscribes.
		/// </summary>
		public void Finish()
		{
			if (EffectRoot != null)
			{
				UnityEngine.Object.Destroy(EffectRoot.gameObject);
				EffectRoot = null;
			}

			if (disposable != null)
			{
				if (!disposable.IsDisposed)
				{
					disposable.Dispose();
					disposable = null;
				}
			}
			if (this.SkillInstance != null)
			{
				this.SkillInstance.Unsubscribe(this);
			}
			if (UpdatableEvents != null)
			{
				UpdatableEvents.OnPause -= Pause;
				UpdatableEvents.OnResume -= Resume;
			}
		}

		/// <summary>
		/// Waza execution keeps the effect. Down or logout, and derivation, end it unless the
		/// matching keep flag is set. Untargeting ends only Active skills. Skill use, map jump and
		/// moving end it unless it is stand-alone, and any other reason ends it.
		/// </summary>
		public virtual void Cancel(SkillCancelReason reason)
		{
			switch (reason)
			{
				case SkillCancelReason.WazaExecute:
					break;
				case SkillCancelReason.Down:
				case SkillCancelReason.Logout:
					{
						if (!Setting.KeepAfterLogoutOrDown)
						{
							Finish();
						}
						break;
					}
				case SkillCancelReason.Derivation:
					{
						if (!Setting.KeepAfterSkillDerivation)
						{
							Finish();
						}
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
				case SkillCancelReason.CanceledBySkillUse:
				case SkillCancelReason.CanceledByMapJump:
				case SkillCancelReason.CanceledByMoving:
					{
						if (!IsStandAloneSkill)
						{
							Finish();
						}
						break;
					}
				default:
					Finish();
					break;
			}
		}

		/// <summary>
		/// Pause and resume only reach a generated effect; before Start they do nothing.
		/// </summary>
		public void Resume()
		{
			if (EffectRoot != null)
			{
				EffectRoot.Play();
			}
		}

		public void Pause(TimeSpan duration)
		{
			if (EffectRoot != null)
			{
				EffectRoot.Pause();
			}
		}
	}
}

namespace Galvezo.Battle.Skill.Extension
{
    public static class SkillExtension
    {
        /// <summary>
        /// True for the Beginning, Execute, Finishing and Derivation triggers and false for any
        /// other.
        /// </summary>
        public static bool RequireAdjustTransform(this SolteRex.SkillTrigger trigger)
        {
            switch (trigger)
            {
                case SolteRex.SkillTrigger.Beginning:
                case SolteRex.SkillTrigger.Execute:
                case SolteRex.SkillTrigger.Finishing:
                case SolteRex.SkillTrigger.Derivation:
                    return true;
                default:
                    return false;
            }
        }
    }
}

/*
 * Moves a ballistic effect along a straight line for one skill action. The constructor works out
 * the launch point and velocity and registers with both the skill broadcaster and a per-action
 * broadcaster. It then sets three subscriptions on the update stream: StartEffect at the action's
 * start time, UpdatePosition on each tick between start and end, and Finish at the end. All three
 * share one CompositeDisposable, so Finish, or a Cancel that reaches it, stops every pending step
 * at once.
 */
using System;

using UnityEngine;
using UniRx;

using Galvezo.Utility;
using Galvezo.Character.Moving;
using Galvezo.Scene.Action.Character;
using Galvezo.Sound;
using Galvezo.UniRxExtension;

using SolteRex;

namespace Galvezo.Battle.Skill
{
    public class BallisticBody : ICancelable
    {
        Broadcaster broadcaster;
        Broadcaster actionBroadcaster;

        /// <summary>
        /// Action start time already divided by play speed, in seconds on the update stream's
        /// clock.
        /// </summary>
        float startTime;
        SkillActionSetting action;
        BallisticAttackType attackType;
        IObservable<TimeSpan> updatable;

        Vector3 initialPosition;
        Quaternion initialRotation;

        Mover mover;
        Effect effect;
        Vector3 velocity;
        ServiceUpdatable.UpdatableEvents updatableEvents;
        float playSpeed;

        PlayerSkillType skillType;

        CompositeDisposable disposable;

        /// <summary>
        /// Set once the launch point and rotation are captured, so a later StartEffect reuses them
        /// rather than sampling the mover again.
        /// </summary>
        bool isMoving = false;
        Vector3 ballisticPosition;
        Quaternion startingRotation;

        /// <summary>
        /// When true, StartEffect aims the velocity along the mover's current facing instead of the
        /// initial rotation.
        /// </summary>
        bool isTracking;

        public BallisticBody
            (
            SkillInstanceID instanceID,
            Broadcaster broadcaster,
            Vector3 actionOffset,
            SkillActionSetting action,
            BallisticAttackType attackType,
            Vector3 initialPosition,
            Quaternion initialRotation,
            Mover mover,
            IObservable<TimeSpan> updatable,
            ServiceBroadcasterList actionBroadcasterList,
            ServiceUpdatable.UpdatableEvents updatableEvents,
            float playSpeed,
            PlayerSkillType skillType,
            bool isTracking
            )
        {
            this.broadcaster = broadcaster;
            // At play speed 2, an action StartTime of 1 second becomes 0.5 seconds.
            this.startTime = action.StartTime / playSpeed;
            this.action = action;
            this.attackType = attackType;
            this.updatable = updatable;

            // The offset is rotated into the caster's facing, using the attack type's OffsetY in
            // place of the offset's own y.
            var actionPos = initialRotation * new Vector3(actionOffset.x, attackType.OffsetY, actionOffset.z);
            this.initialPosition = initialPosition + actionPos;
            this.initialRotation = initialRotation;

            this.mover = mover;

            this.updatableEvents = updatableEvents;

            this.playSpeed = playSpeed;

            this.skillType = skillType;

            this.isTracking = isTracking;

            // Constant speed covers Length in BallisticMovingDuration; for example, a Length of 10
            // over 2 seconds gives 5 units per second along the rotated forward axis.
            this.velocity = initialRotation * (Vector3.forward * attackType.Length / attackType.BallisticMovingDuration);

            disposable = new CompositeDisposable();

            broadcaster.Subscribe(this);

            // The per-action broadcaster is created under an ID issued from the skill instance ID
            // and the action ID.
            var id = InstanceIDIssuer.Issue(instanceID, action.ID);

            actionBroadcaster = actionBroadcasterList.CreateItem(id);
            actionBroadcaster.Subscribe(this);

            updatable.ToTimer(TimeSpan.FromSeconds(this.startTime))
                .Subscribe(_ => StartEffect())
                .AddTo(disposable);

            // End time is the scaled start plus the unscaled moving duration. The position stream
            // skips ticks before the start and stops at the first tick at or past the end.
            var endTime = TimeSpan.FromSeconds(this.startTime + attackType.BallisticMovingDuration);
            updatable.SkipWhile(span => span < TimeSpan.FromSeconds(this.startTime)).TakeWhile(span => span < endTime)
                .Subscribe(UpdatePosition)
                .AddTo(disposable);

            updatable.ToTimer(endTime)
                .Subscribe(_ => Finish())
                .AddTo(disposable);
        }

        void StartEffect()
        {
            var attackType = this.attackType;

            // Without an effect ID nothing is spawned, and because effect stays null,
            // UpdatePosition then does nothing.
            if (String.IsNullOrEmpty(attackType.BallisticEffectID))
            {
                return;
            }

            if (!isMoving)
            {
                // With HitShapeTracking, the launch point is the mover's current position, and the
                // rotation is its current yaw plus the action angle; the precomputed offset point
                // is not used.
                ballisticPosition = action.HitShapeTracking ? mover.transform.position : initialPosition;
                startingRotation = action.HitShapeTracking ? Quaternion.Euler(0f, mover.transform.eulerAngles.y + action.Angle, 0f) : initialRotation;

                isMoving = true;
            }

            var skillEffect = new SkillEffectSetting
            {
                LaunchEffectID = attackType.BallisticEffectID,
                StartTime = this.action.StartTime,
                DurationTime = this.action.StartTime + attackType.BallisticMovingDuration * playSpeed
            };
            // The transform lambda reads ballisticPosition and startingRotation each time it is
            // invoked, so it sees the values captured above.
            effect = new Effect(broadcaster, skillEffect, () => new Effect.Transform
            {
                position = ballisticPosition,
                rotation = startingRotation
            }, updatable, updatableEvents, playSpeed, skillType, false);

            // Tracking re-aims the velocity at the mover's facing at the moment the effect starts,
            // keeping the same speed.
            if (isTracking)
            {
                velocity = Quaternion.Euler(0f, mover.transform.eulerAngles.y, 0f) * (Vector3.forward * attackType.Length / attackType.BallisticMovingDuration);
            }
        }

        void UpdatePosition(TimeSpan span)
        {
            // Elapsed flight time is clamped to the range 0 to BallisticMovingDuration. With a
            // start of 0.5 s and a tick at 1.2 s, movingTime is 0.7 s, so at 5 units per second
            // the effect sits 3.5 units from the launch point.
            float movingTime = Mathf.Min(attackType.BallisticMovingDuration, Mathf.Max(0f, ((float)span.TotalSeconds) - startTime));

            if (effect != null)
            {
                effect.UpdatePosition(ballisticPosition + velocity * movingTime, startingRotation);
            }
        }

        /// <summary>
        /// Repeated calls skip the effect and disposable steps because both are nulled, but they
        /// unsubscribe from both broadcasters again.
        /// </summary>
        public virtual void Finish()
        {
            if (effect != null)
            {
                effect.Finish();
                effect = null;
            }

            if (disposable != null && !disposable.IsDisposed)
            {
                disposable.Dispose();
                disposable = null;
            }

            broadcaster.Unsubscribe(this);
            actionBroadcaster.Unsubscribe(this);
        }

        /// <summary>
        /// RequestPreStart and the death, panel-escape, player-leave and time-up reasons let the
        /// projectile fly to its natural end. Stun ends it only for Break skills, and any other
        /// reason finishes it at once.
        /// </summary>
        public virtual void Cancel(SkillCancelReason reason)
        {
            switch (reason)
            {
                case SkillCancelReason.RequestPreStart:
                    break;

                case SkillCancelReason.DeadByDamage:
                case SkillCancelReason.DeadByEnchant:
                case SkillCancelReason.EscapePanel:
                case SkillCancelReason.PlayerLeaveEnd:
                case SkillCancelReason.RequestTimeUp:
                    break;

                case SkillCancelReason.Stun:
                    if (skillType == PlayerSkillType.Break) Finish();
                    break;

                default:
                    Finish();
                    break;
            }
        }
    }
}

/*
 * Requests a camera shake for a skill, timed by the update stream. At StartTime it asks the shake
 * requester for a shake lasting DurationTime, but only if the skill position is within 8 units of
 * the own character's mover. At StartTime plus DurationTime it unregisters and stops its timers.
 * The shake handle is kept so that a cancel can stop a shake already running.
 */
using Galvezo.Camera;
using Galvezo.Utility;
using Galvezo.UniRxExtension;
using System;
using UniRx;
using UnityEngine;

using SolteRex;

namespace Galvezo.Battle.Skill
{
    public class CameraShaker : ICancelable
    {

        private Broadcaster broadcaster;
        private SkillCameraSetting direction;
        private Vector3 position;

        private SkillCharacter ownCharacter;
        private PlayerSkillType skillType;

        private UniRx.CompositeDisposable disposable = new UniRx.CompositeDisposable();

        private ShakeCameraHandle handle;

        public CameraShaker(Broadcaster broadcaster, SkillCameraSetting direction, Observables observables, Vector3 position, SkillCharacter ownCharacter, PlayerSkillType skillType)
        {
            this.broadcaster = broadcaster;
            this.direction = direction;
            this.position = position;
            this.ownCharacter = ownCharacter;
            this.skillType = skillType;

            broadcaster.Subscribe(this);

            observables.Updatable.ToTimer(TimeSpan.FromSeconds(direction.StartTime))
                .Subscribe(_ => Start())
                .AddTo(disposable);

            observables.Updatable.ToTimer(TimeSpan.FromSeconds(direction.StartTime + direction.DurationTime))
                .Subscribe(_ => Finish())
                .AddTo(disposable);
        }

        private void Start()
        {
            // Distance is checked once, at start. A skill at (0,0,0) and the own character at
            // (6,0,6) are about 8.49 apart, so no shake is requested and the handle stays null.
            if (Vector3.Distance(position, ownCharacter.Controller.Mover.transform.position) < 8.0f)
            {
                Vector2 strength = new Vector2(direction.StrengthX, direction.StrengthY);
                Vector2 count = new Vector2(direction.CountX, direction.CountY);
                // The requester receives the duration itself; Finish ends only this object's
                // subscriptions and does not touch the running shake.
                handle = ShakeCameraRequester.Instance.RequestShake(direction.DurationTime, strength, count);
            }
        }

        private void Finish()
        {
            // Nulling the disposable lets a second Finish, such as a cancel arriving after the end
            // timer, skip disposal; the broadcaster unsubscribe still repeats.
            if (disposable != null && !disposable.IsDisposed)
            {
                disposable.Dispose();
                disposable = null;
            }

            broadcaster.Unsubscribe(this);
        }

        /// <summary>
        /// PlayerLeaveEnd lets everything run on. Stun finishes the timers only for Break skills
        /// and leaves a running shake alone. Other reasons cancel the shake through its handle,
        /// then finish.
        /// </summary>
        public virtual void Cancel(SkillCancelReason reason)
        {
            switch (reason)
            {
                case SkillCancelReason.PlayerLeaveEnd:
                    break;

                case SkillCancelReason.Stun:
                    if (skillType == PlayerSkillType.Break) Finish();
                    break;

                default:
                    if (handle != null) handle.Cancel(true);
                    Finish();
                    break;
            }
        }
    }
}

/*
 * Turns a character by a set angle spread evenly over a time window of a skill. The constructor
 * registers with the skill broadcaster, hooks the pause and resume events so they freeze the
 * mover, and waits for the first tick at or past the scaled start time. StartToMove then swaps
 * that wait for a per-tick subscription, and UpdateToMove applies the share of the angle for the
 * time since the last tick until the duration is used up. Finish disposes whichever subscription
 * is live, unregisters and unhooks the events.
 */
using System;
using SolteRex;
using UniRx;
using Galvezo.UniRxExtension;
using UnityEngine;

namespace Galvezo.Battle.Skill
{
    public class RotationController : ICancelable, IResumable
    {
        protected Broadcaster SkillInstance;
        protected Character.Moving.Mover Mover;
        protected Character.Status.CharacterState CharacterState;
        protected TimeSpan Shift;
        protected SkillRotationControlSetting RotationControl;
        protected TimeSpan StartTime;
        protected TimeSpan DurationTime;
        protected IObservable<TimeSpan> Updatable;
        protected float PlaySpeed;
        protected PlayerSkillType SkillType;

        protected CompositeDisposable StartDisposable;
        protected CompositeDisposable FinishDisposable;

        protected ServiceUpdatable.UpdatableEvents UpdatableEvents;

        /// <summary>
        /// Seconds of the rotation window already applied; each tick rotates only for the time
        /// beyond this value.
        /// </summary>
        protected float elapsedSeconds = 0;

        public RotationController(Broadcaster skillInstance, SkillCharacter character, SkillRotationControlSetting rotationControl, IObservable<TimeSpan> updatable, ServiceUpdatable.UpdatableEvents updatableEvents, float playSpeed, PlayerSkillType skillType)
        {
            SkillInstance = skillInstance;
            SkillInstance.Subscribe(this);
            Mover = character.Controller.Mover;
            CharacterState = character.State;

            RotationControl = rotationControl;
            // Both times are divided by playSpeed, so StartTime 1.0 at playSpeed 2 begins at 0.5
            // s.
            StartTime = TimeSpan.FromSeconds(RotationControl.StartTime / playSpeed);
            DurationTime = TimeSpan.FromSeconds(RotationControl.DurationTime / playSpeed);

            Updatable = updatable;
            PlaySpeed = playSpeed;
            SkillType = skillType;
            
            UpdatableEvents = updatableEvents;
            updatableEvents.OnPause += Pause;
            updatableEvents.OnResume += Resume;

            StartDisposable = new CompositeDisposable();
            updatable
                .SkipWhile((span) => span < StartTime)
                .Subscribe((span) => StartToMove())
                .AddTo(StartDisposable);
        }

        private void StartToMove()
        {
            // Disposing the start subscription first makes StartToMove run only once.
            if (StartDisposable != null)
            {
                StartDisposable.Dispose();
                StartDisposable = null;
            }
            FinishDisposable = new CompositeDisposable();
            // Finish is passed as the completion handler, so the rotation also ends when the time
            // stream completes.
            Updatable
                .Subscribe(UpdateToMove, Finish)
                .AddTo(FinishDisposable);
        }

        private void UpdateToMove(TimeSpan time)
        {
            if (Mover == null)
            {
                Finish();
                return;
            }
            
            // A worked case with RotationAngle 90, StartTime 0.5 s and DurationTime 1 s: a tick at
            // 0.75 s gives deltaTime 0.25 and turns 22.5 degrees. A later tick at 1.6 s gives
            // 0.85, clamped to 0.75 so the total is exactly 90; elapsedSeconds then reaches 1 and
            // Finish runs.
            float deltaTime = (float)time.TotalSeconds - (float)StartTime.TotalSeconds - elapsedSeconds;
            deltaTime = (elapsedSeconds + deltaTime > (float)DurationTime.TotalSeconds) ?
                (float)DurationTime.TotalSeconds - elapsedSeconds : deltaTime;

            float angle = RotationControl.RotationAngle / (float)DurationTime.TotalSeconds * deltaTime;
            Mover.TurnRotation *= Quaternion.Euler(0, angle, 0);
            Mover.ReangleImmediate();
            
            elapsedSeconds += deltaTime;

            if (elapsedSeconds >= (float)DurationTime.TotalSeconds)
            {
                Finish();
                return;
            }
        }

        public void Finish()
        {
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
            SkillInstance.Unsubscribe(this);
            UpdatableEvents.OnPause -= Pause;
            UpdatableEvents.OnResume -= Resume;
        }

        public virtual void Cancel(SkillCancelReason reason)
        {
            switch (reason)
            {
                // StanDown, AllStanDown and StanCancel leave the rotation running.
                case SkillCancelReason.StanDown:
                case SkillCancelReason.AllStanDown:
                case SkillCancelReason.StanCancel:
                    break;
                case SkillCancelReason.OnAttacked:
                    if (SkillType == PlayerSkillType.Attack)
                        Finish();
                    break;
                default:
                    Finish();
                    break;
            }
        }

        public void Resume()
        {
            // Pause and Resume only toggle the mover's Pause flag; elapsedSeconds is left as it
            // is.
            Mover.Pause = false;
        }

        public void Pause(TimeSpan duration)
        {
            Mover.Pause = true;
        }
    }
}

/*
 * Base for skill effects that bind a character for a duration. It registers with the skill
 * broadcaster and calls Update once at zero, then on each update tick while elapsed time stays
 * below the duration. When that stream completes, it unsubscribes and signals the unbinder with
 * one value followed by completion. Subclasses override Update for per-tick work and Unsubscribe
 * to release their own hold before calling the base.
 */
using Galvezo.Character.Moving;
using Galvezo.Character.Status;
using System;
using UniRx;

using SolteRex;

namespace Galvezo.Battle.Skill
{
    public class Binder : ICancelable
    {
        private Broadcaster SkillInstance;

        protected CharacterState CharacterState;

        protected IObserver<Unit> Unbinder;
        protected IObservable<TimeSpan> Updatable;
        protected PlayerSkillType SkillType;

        private IDisposable updateDisposable;

        public Binder(Broadcaster skillInstance, SkillCharacter character, TimeSpan duration, IObserver<Unit> unbinder, IObservable<TimeSpan> updatable, PlayerSkillType skillType)
        {
            this.SkillInstance = skillInstance;
            SkillInstance.Subscribe(this);

            this.CharacterState = character.State;

            this.Unbinder = unbinder;
            this.Updatable = updatable;
            this.SkillType = skillType;

            // TakeWhile completes at the first tick at or past the duration, which calls
            // Unsubscribe through the completion handler; a zero duration completes on the first
            // tick.
            this.updateDisposable = updatable.TakeWhile(ts => ts < duration)
                .Subscribe(Update, Unsubscribe);

            // The first Update runs immediately, without waiting for a tick.
            Update(TimeSpan.Zero);
        }

        public void Finish()
        {
            this.Unsubscribe();
        }

        protected virtual void Unsubscribe()
        {
            SkillInstance.Unsubscribe(this);

            // The unbinder is sent one value and then completed.
            this.Unbinder.OnNext(Unit.Default);
            this.Unbinder.OnCompleted();

            if (updateDisposable != null)
            {
                updateDisposable.Dispose();
                updateDisposable = null;
            }
        }

        protected virtual void Update(TimeSpan ts) { }

        /// <summary>
        /// ChangeCharacter keeps the bind; Stun releases it only for Break skills; every other
        /// reason releases it.
        /// </summary>
        public void Cancel(SkillCancelReason reason)
        {
            switch (reason)
            {
                case SkillCancelReason.ChangeCharacter:
                    break;

                case SkillCancelReason.Stun:
                    if (SkillType == PlayerSkillType.Break) Finish();
                    break;

                default:
                    Finish();
                    break;
            }
        }
    }
}

/*
 * Normal-attack combo control. UpdateAttack advances through the steps 1..N of the usable attack
 * ids, calling the attack delegate with a fresh unbinder and resetter. If input arrives while an
 * attack runs, the requested step is stored in advancedCombinationStep. Unbind then plays that
 * step when the running attack's unbinder completes. Setting Invoking goes through the mediator,
 * which turns this control's own Invokable off while an attack runs and back on when it ends.
 * SetMediator and SetUsableSkills must be called before attacking.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using SolteRex;
using Galvezo.Scene.Action.Input;

namespace Galvezo.Character.Avatar.Provisional
{
    public class OwnAttackControl : ISkillControl
    {
        public delegate void Attack(NormalAttackID normalAttackId, SkillID attackId, int combinationStep, float angle, IObserver<Unit> unbinder, IObserver<Unit> resetter);

        SkillControlMediator mediator;
        ISubject<Unit> unbinder;
        ISubject<Unit> resetter;
        protected IDisposable unbinderDisposable;
        IDisposable resetterDisposable;
        readonly Action onReset;

        readonly Attack attack;
        NormalAttackID normalAttackId;
        List<SkillID> attackIds;
        readonly SkillDirectionCorrector directionCorrector;

        /// <summary>
        /// Step requested by input; it differs from CurrentCombinationStep only while a press is
        /// waiting for the current attack to finish.
        /// </summary>
        int advancedCombinationStep;

        int MaxCombinationCount { get { return attackIds.Count; } }

        public int CurrentCombinationStep { get; private set; }

        public int NextCombinationStep
        {
            get
            {
                // Cycles 1..N. With 3 ids: 0 gives 1, 2 gives 3, and 3 gives 3 % 3 + 1 = 1. With
                // no ids it stays 0, which SetCombinationStep ignores.
                return attackIds.Count == 0 ? 0 : CurrentCombinationStep % MaxCombinationCount + 1;
            }
        }

        bool invoking;

        public bool Invoking
        {
            get
            {
                return invoking;
            }
            private set
            {
                invoking = value;

                // The mediator is notified on every assignment, even when the value does not
                // change.
                if (invoking)
                {
                    mediator.Invoke(ControlType.NormalAttack);
                }
                else
                {
                    mediator.FinishToInvoke(ControlType.NormalAttack);
                }
            }
        }

        public bool Invokable { get; private set; }

        public OwnAttackControl(IController controller, Attack attack, Action onReset)
        {
            CurrentCombinationStep = 0;
            this.attack = attack;
            this.onReset = onReset;
            directionCorrector = new SkillDirectionCorrector(controller);
        }

        public void SetUsableSkills(NormalAttackID normalAttackId, List<SkillID> attackIds)
        {
            this.normalAttackId = normalAttackId;
            this.attackIds = attackIds;
        }

        public void UpdateAttack()
        {
            if (!Invokable)
            {
                // Because this is derived from CurrentCombinationStep, repeated presses while busy
                // still queue only one step ahead.
                advancedCombinationStep = NextCombinationStep;
                return;
            }

            if (resetterDisposable != null)
            {
                // The previous resetter subscription is dropped first, so completing an earlier
                // attack's resetter cannot reset the new step.
                resetterDisposable.Dispose();
                resetterDisposable = null;
            }
            resetter = new Subject<Unit>();
            // Only completion matters: the resetter's OnCompleted runs Reset, and its values are
            // ignored.
            resetterDisposable = resetter.Subscribe(unit => { }, Reset);

            advancedCombinationStep = CurrentCombinationStep = NextCombinationStep;
            SetCombinationStep(CurrentCombinationStep, directionCorrector.GetSkillDirection());
        }

        void SetCombinationStep(int step, float angle)
        {
            if (step > 0)
            {
                // Steps are 1-based, so step 1 uses attackIds[0]. Bind runs before the delegate,
                // so Invoking is already true when the attack starts.
                attack.Invoke(normalAttackId, attackIds[step - 1], step, angle, Bind(), resetter);
            }
        }

        public void Reset()
        {
            // With no combo running, only the queued step is cleared; Invoking and onReset are
            // left alone.
            if (CurrentCombinationStep == 0)
            {
                advancedCombinationStep = 0;
                return;
            }

            advancedCombinationStep = CurrentCombinationStep = 0;

            // onReset fires only when an attack was actually running, and clearing Invoking
            // re-enables this control through the mediator.
            if (Invoking)
            {
                Invoking = false;
                onReset();
            }
        }

        public ISubject<Unit> ForWazaBind()
        {
            // The combo is reset first, then the control is marked busy under an unbinder whose
            // completion runs Unbind, as for a normal attack.
            Reset();
            Invoking = true;
            unbinder = CreateUnbinder(Unbind);
            return unbinder;
        }

        ISubject<Unit> Bind()
        {
            Invoking = true;
            unbinder = CreateUnbinder(Unbind);
            return unbinder;
        }

        public void Unbind()
        {
            // This must come before UpdateAttack: clearing Invoking restores Invokable through the
            // mediator, otherwise the queued step would only be queued again.
            Invoking = false;

            if (advancedCombinationStep != CurrentCombinationStep)
            {
                UpdateAttack();
            }
        }

        ISubject<Unit> CreateUnbinder(Action onCompleted)
        {
            if (unbinderDisposable != null)
            {
                // Disposing the old subscription keeps a stale unbinder from an earlier attack
                // from unbinding the current one.
                unbinderDisposable.Dispose();
                unbinderDisposable = null;
            }

            var unbinder = new Subject<Unit>();
            unbinderDisposable = unbinder.Subscribe(unit => { }, onCompleted);
            return unbinder;
        }

        public void EnableToInvoke(bool flag)
        {
            Invokable = flag;
        }

        public void SetMediator(SkillControlMediator mediator)
        {
            this.mediator = mediator;
        }
    }
}

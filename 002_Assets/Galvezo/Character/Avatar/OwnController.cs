/*
 * Controller for the player's own character. Initialize places and orients it and stores the
 * CharacterDeck whose current state backs every query. It also hooks a velocity listener and, when
 * both controls are supplied, builds a SkillControlMediator that links the normal-attack and waza
 * controls. The Is*Invokable checks combine binding flags from the current state with cooldowns
 * and the controls' own flags. InitializeWithoutSkills leaves deck and the controls unset, so the
 * deck- and control-based members need Initialize to have run first.
 */
using System;
using UnityEngine;
using UniRx;
using Galvezo.Character.Status;
using Galvezo.Character.Avatar.Provisional;
using Galvezo.Character.Player;
using SolteRex;
using Galvezo.Scene.Action.Input;

namespace Galvezo.Character.Avatar
{
    public class OwnController : AbstractController
    {
        CharacterDeck deck;
        /// <summary>
        /// Read on each access, so it always reflects the deck's current character.
        /// </summary>
        CharacterState currentState { get { return deck.CurrentState; } }

        public virtual int CurrentNumber
        {
            get { return deck.CurrentNumber; }
        }

        public virtual float RunSpeed
        {
            get { return currentState.RunSpeedMultiplier.Value; }
        }

        public SkillControlMediator SkillControlMediator { get; protected set; }
        public OwnAttackControl AttackControl { get; protected set; }
        public OwnWazaControl WazaControl { get; protected set; }

        public void Initialize(Vector3 position, float angle, Action<Vector3> onChangeVelocity, OwnAttackControl attackControl, OwnWazaControl wazaControl, CharacterDeck deck)
        {
            this.deck = deck;
            transform.localPosition = position;
            transform.localEulerAngles = Vector3.up * angle;
            Mover.Reangle(angle);
            Mover.onChangeRunningVelocity += onChangeVelocity;
            // The listener is called once right away with the current velocity, so it starts in
            // sync before any change event arrives.
            onChangeVelocity(Mover.Velocity);

            // If either control is null, none of the three skill properties is set, and the checks
            // that read WazaControl or SkillControlMediator would fail on null.
            if (attackControl != null && wazaControl != null)
            {
                SkillControlMediator = new SkillControlMediator();
                AttackControl = attackControl;
                SkillControlMediator.AddControl(ControlType.NormalAttack, AttackControl);
                WazaControl = wazaControl;
                SkillControlMediator.AddControl(ControlType.Waza, WazaControl);
            }
        }

        public void InitializeWithoutSkills(Vector3 position, float angle, Action<Vector3> onChangeVelocity)
        {
            transform.localPosition = position;
            transform.localEulerAngles = Vector3.up * angle;
            // Unlike Initialize, Mover.Reangle is not called here, so only the transform takes the
            // angle.
            Mover.onChangeRunningVelocity += onChangeVelocity;
            onChangeVelocity(Mover.Velocity);
        }

        protected override void Awake()
        {
            base.Awake();
        }

        public virtual bool IsMove()
        {
            // Movement is allowed only when there is no move binding and neither straight nor
            // curve movement is in progress.
            return !currentState.IsMoveBinding && !currentState.IsStraightMoving.Value && !currentState.IsCurveMoving.Value;
        }

        public virtual bool IsRollingInvokable()
        {
            // Rolling uses the Flick cooldown of the deck's current character and also needs the
            // waza control to be free.
            return !deck.CurrentCharacter.CoolDown.Flick.IsCoolTime.Value &&
                !currentState.IsRollingBinding && !currentState.IsExchangeBinding && WazaControl.Invokable;
        }

        public virtual bool IsNormalAttackInvokable()
        {
            return !currentState.IsAttackBinding && !currentState.IsExchangeBinding && !WazaControl.Invoking;
        }

        public bool IsAutoNormalAttackInvokable()
        {
            // The mediator is invokable only when both the attack and the waza entries are free,
            // so this is stricter than IsNormalAttackInvokable.
            return !currentState.IsAttackBinding && !currentState.IsExchangeBinding && SkillControlMediator.Invokable;
        }

        public virtual bool IsWazaInvokable(int deckIndex, PlayerSkillType skillType)
        {
            var coolTime = deck.Characters[deckIndex].CoolDown.GetCoolTime(skillType);
            // A skill type without a cooldown entry counts as not cooling down.
            var isCoolDowning = coolTime == null ? false : coolTime.IsCoolTime.Value;

            return !currentState.IsWazaBinding && !currentState.IsExchangeBinding && WazaControl.Invokable && !isCoolDowning;
        }
    }
}

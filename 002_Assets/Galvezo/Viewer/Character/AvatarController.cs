/*
 * Viewer-side avatar controller whose state checks read a CharacterState through a delegate
 * supplied by its owner. Initialize must run before RunSpeed or any Is... query, which would
 * otherwise invoke a null delegate. Initialize also places the avatar and wires its mover and
 * skill controls.
 */
namespace Galvezo.Viewer.Character
{
    using System;
    using Galvezo.Character.Avatar;
    using Galvezo.Character.Avatar.Provisional;
    using Galvezo.Character.Status;
    using UnityEngine;

    public class AvatarController : OwnController
    {
        private Func<CharacterState> getState;

        public override int CurrentNumber { get { return 0; } }
        public override float RunSpeed { get { return getState().RunSpeedMultiplier.Value; } }

        public void Initialize(Vector3 position, float angle, Action<Vector3> onChangeVelocity, OwnAttackControl attackControl, OwnWazaControl wazaControl, Func<CharacterState> getState)
        {
            this.getState = getState;
            transform.localPosition = position;
            transform.localEulerAngles = (Vector3.up * angle);
            Mover.Reangle(angle);
            // The listener is subscribed and then called once with the current velocity, so it
            // starts in sync before any change event fires.
            Mover.onChangeRunningVelocity += onChangeVelocity;
            onChangeVelocity(Mover.Velocity);

            // The mediator registers the attack and waza controls under their ControlType keys.
            SkillControlMediator    = new SkillControlMediator();
            AttackControl           = attackControl;
            SkillControlMediator.AddControl(ControlType.NormalAttack, AttackControl);
            WazaControl             = wazaControl;
            SkillControlMediator.AddControl(ControlType.Waza        , WazaControl  );
        }

        protected override void Awake()
        {
            base.Awake();
        }

        public override bool IsMove()
        {
            var state = getState();
            // Movement is allowed only while no move binding is set and neither a straight nor a
            // curve move is running.
            return !state.IsMoveBinding && !state.IsStraightMoving.Value && !state.IsCurveMoving.Value;
        }

        public override bool IsRollingInvokable()
        {
            var state = getState();
            return !state.IsRollingBinding && !state.IsExchangeBinding && WazaControl.Invokable;
        }

        public override bool IsNormalAttackInvokable()
        {
            var state = getState();
            // A normal attack is blocked while a waza is still invoking.
            return !state.IsAttackBinding && !state.IsExchangeBinding && !WazaControl.Invoking;
        }

        public override bool IsWazaInvokable(int deckIndex, SolteRex.PlayerSkillType skillType)
        {
            var state = getState();
            return !state.IsWazaBinding && !state.IsExchangeBinding && WazaControl.Invokable;
        }
    }
}

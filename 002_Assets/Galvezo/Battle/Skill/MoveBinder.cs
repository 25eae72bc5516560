/*
 * Binder that blocks movement: construction raises the state's MoveBinderCount, and each update
 * tick stops the mover while IsBindable holds. Release lowers the count, stops the mover once
 * more, then runs the base release.
 */
using Galvezo.Character.Moving;
using System;
using UniRx;

using UObject = UnityEngine.Object;
using SolteRex;

namespace Galvezo.Battle.Skill
{
    public class MoveBinder : Binder
    {
        protected Mover Mover;

        public MoveBinder(Broadcaster skillInstance, SkillCharacter character, TimeSpan duration, IObserver<Unit> unbinder, IObservable<TimeSpan> updatable, PlayerSkillType skillType)
            : base(skillInstance, character, duration, unbinder, updatable, skillType)
        {
            // The base constructor's immediate Update runs before Mover is assigned here, so that
            // first call stops nothing.
            this.Mover = character.Controller.Mover;
            this.CharacterState.MoveBinderCount.Value++;
        }

        protected override void Unsubscribe()
        {
            this.CharacterState.MoveBinderCount.Value--;
            if (Mover != null)
            {
                Mover.StopWithSkill();
            }

            base.Unsubscribe();
        }

        protected override void Update(TimeSpan ts)
        {
            if (Mover != null && IsBindable())
            {
                Mover.StopWithSkill();
            }
        }

        /// <summary>
        /// True only when none of the curve-moving, straight-moving and blow flags is set.
        /// </summary>
        protected bool IsBindable()
        {
            return
                (!CharacterState.IsCurveMoving.Value) &&
                (!CharacterState.IsStraightMoving.Value) &&
                (!CharacterState.IsBlow.Value);
        }
    }
}

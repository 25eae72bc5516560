/*
 * Task for heading to a guide: it always returns the same Move action, and its state is Failed
 * when the Attitude has no targetGuide, otherwise Completed.
 */
using UnityEngine;
using Galvezo.Map;

namespace Galvezo.Scene.Action.AutoBattle
{
    public class GuideMoving : Task
    {
        Move moveAction = new Move();

        public GuideMoving(Attitude _attitude) : base(_attitude)
        {
        }

        protected override void CalculateState()
        {
            // ガイドがいないなら失敗
            if(attitude.targetGuide == null)
            {
                _state = State.Failed;
                return;
            }

            _state = State.Completed;
        }

        public override Action CalculateAction()
        {
            return moveAction;
        }
    }
}

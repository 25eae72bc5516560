/*
 * Returns the unit direction from the character to the target and copies the attitude's
 * normal-attack flag. The target must be set.
 */
using UnityEngine.AI;
using UnityEngine;

namespace Galvezo.Scene.Action.AutoBattle
{
    public class UseSkill : Action
    {
        public override Action.Result DoAction(Attitude attitude)
        {
            var targetPosition = attitude.target.transform.localPosition;
            var charPosition = attitude.agent.NavAgent.transform.localPosition;
            result.direction = (targetPosition - charPosition).normalized;
            result.isNormalAttack = attitude.IsNormalAttack;
            result.action = this;
            return result;
        }
    } 
}

/*
 * Steers away from the target. It computes the path direction toward the guide position (or toward
 * the target when there is no guide), the same way Move does, and returns its negation. When a
 * next skill is chosen, it also casts a NavMesh ray backward from the character, as long as the
 * skill range's first value. If that ray hits, ForceInvokeSkill is set.
 */
using UnityEngine.AI;
using UnityEngine;
using UniRx;

namespace Galvezo.Scene.Action.AutoBattle
{
    public class Leave : Action
    {
        public override Action.Result DoAction(Attitude attitude)
        {
            // Without a guide, the target must be set, or reading its transform throws.
            var targetPosition = attitude.targetGuide == null ?
                            attitude.target.transform.localPosition :
                            attitude.targetGuide.GetTowardPosition();
            var searchRange = attitude.targetSize * 1.5f;
            var direction = attitude.environment.navigation.CalculateMoveTowards(targetPosition, searchRange, attitude.isObstacle);

            if (attitude.NextSkill != null)
            {
                var skillRange = SkillUtillity.SkillRange(attitude.NextSkill.Value.Item2);
                NavMeshHit navMeshHit;
                var charPos = attitude.agent.NavAgent.transform.localPosition;
                targetPosition = attitude.agent.NavAgent.transform.localPosition + -direction * skillRange.Item1;
                if (NavMesh.Raycast(charPos, targetPosition, out navMeshHit, NavMesh.AllAreas))
                {
                    var distance = (charPos - targetPosition).magnitude;
                    // The ratio of hit distance to ray length is at most 1 whenever the ray hit.
                    // For example, a 5-unit ray stopped after 2 gives 0.4, so retreating would run
                    // into the NavMesh edge and the skill is forced instead.
                    if (navMeshHit.distance / distance <= 1f)
                        attitude.ForceInvokeSkill = true;
                }
            }

            result.direction = -direction;
            result.action = this;
            return result;
        }
    } 
}

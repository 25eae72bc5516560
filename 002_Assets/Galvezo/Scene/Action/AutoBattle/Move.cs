/*
 * Steers toward the guide position, or toward the target when there is no guide, along the NavMesh
 * path direction.
 */
using UnityEngine.AI;

namespace Galvezo.Scene.Action.AutoBattle
{
    public class Move : Action
    {
        public override Action.Result DoAction(Attitude attitude)
        {
            var targetPosition = attitude.targetGuide == null ?
                            attitude.target.transform.localPosition :
                            attitude.targetGuide.GetTowardPosition();
            // The snap radius is 1.5 times the target size; for example, a size of 2 searches
            // within 3 units.
            var searchRange = attitude.targetSize * 1.5f;
            var direction = attitude.environment.navigation.CalculateMoveTowards(targetPosition, searchRange, attitude.isObstacle);

            result.direction = direction;
            result.action = this;
            return result;
        }
    } 
}

/*
 * Returns the unit direction of the first path segment from the character to a target position on
 * the NavMesh, or zero when no complete path exists. When a NavMesh ray toward an obstacle target
 * is blocked, the target is first moved 0.1 back toward the character and snapped to the nearest
 * NavMesh point within the search range.
 */
using UnityEngine.AI;
using UnityEngine;

namespace Galvezo.Scene.Action.AutoBattle
{
    public class Navigation
    {
        /// <summary>
        /// Only the start point and the next corner are needed, so the corner buffer holds two
        /// entries and is reused each call.
        /// </summary>
        static readonly int maxPath = 2;
        NavMeshPath path = new NavMeshPath();
        public Vector3[] positions = new Vector3[maxPath];

        public Navigation(Agent _agent)
        {
            agent = _agent;
        }

        public Agent agent { private set; get; }

        public Vector3 CalculateMoveTowards(Vector3 targetPosition, float searchRange, bool isObstacle)
        {
            var charPosition = agent.NavAgent.transform.localPosition;
            NavMeshHit navMeshHit;
            // Raycast returns true when the straight line is blocked before reaching the target,
            // which happens with obstacle targets that sit off the walkable area.
            if (NavMesh.Raycast(charPosition, targetPosition, out navMeshHit, NavMesh.AllAreas))
            {
                if (isObstacle)
                {
                    var diffObstacleVector = (charPosition - targetPosition).normalized * 0.1f;

                    if (NavMesh.SamplePosition(targetPosition + diffObstacleVector, out navMeshHit, searchRange, NavMesh.AllAreas))
                        targetPosition = navMeshHit.position;
                }
            }

            if (NavMesh.CalculatePath(charPosition, targetPosition, NavMesh.AllAreas, path))
            {
                if (path.status == NavMeshPathStatus.PathComplete)
                {
                    path.GetCornersNonAlloc(positions);
                    // Corner 0 is the start, and corner 1 is the next turn or the end. For
                    // example, (0,0,0) to (3,0,4) gives (0.6,0,0.8).
                    var result = (positions[1] - positions[0]).normalized;
                    return result;
                }
            }
            return Vector3.zero;
        }
    }
}

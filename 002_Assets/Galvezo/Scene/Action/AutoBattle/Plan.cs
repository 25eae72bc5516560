/*
 * Chooses the next auto-battle task for a player by ranking candidate targets from the shared
 * Attitude's environment. Players, enemies and obstacles related to the player's identification
 * are dropped. The nearest reachable candidate of each kind then fills a fixed priority list,
 * interleaved with the guide at its configured priority. The first non-null entry wins: a guide
 * yields GuideMoving, and anything else becomes attitude.target, with its collider footprint as
 * targetSize, and yields Attack. When nothing qualifies, the target fields are reset and an Attack
 * is still returned, which then reports Failed for lack of a target.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Galvezo.Map;

namespace Galvezo.Scene.Action.AutoBattle
{
    public class Plan
    {
        /// <summary>
        /// One path buffer shared by the player and enemy searches; each CalculatePath call
        /// overwrites it.
        /// </summary>
        private NavMeshPath path = new NavMeshPath();

        public Task CalculateTask(Attitude attitude)
        {
            MonoBehaviour currentTargetObj = null;
            var agent = attitude.agent.NavAgent;

            var mobileGuide = attitude.environment.guide;
            var players = attitude.environment.players
                .Where(x => !RelationEvaluater.IsRelated(x.Identification, attitude.player.Identification));
            var enemies = attitude.environment.enemies
                .Where(x => !RelationEvaluater.IsRelated(x.Identification, attitude.player.Identification));
            var obstacles = attitude.environment.obstacles
                .Where(x => !RelationEvaluater.IsRelated(x.Identification, attitude.player.Identification));

            // The order is the priority: nearest player, First guide, First obstacle, Second
            // guide, nearest enemy, Second obstacle, Third guide. The initializer runs every
            // search on each call, even when an earlier entry wins, and the Where then drops empty
            // slots.
            var targetDatas = new List<TargetData>()
            {
                new TargetData(){isObstacle = false, target = SearchPlayerTarget(players, agent.transform)},
                new TargetData(){isObstacle = false, target = mobileGuide != null && mobileGuide.GetAutoMovePriority() == SolteRex.Action.GuideAutoMovePriority.First ? mobileGuide : null},
                new TargetData(){isObstacle = true, target = SearchObstacleTarget(obstacles, SolteRex.Action.AutoTargetType.First, agent.transform)},
                new TargetData(){isObstacle = false, target = mobileGuide != null && mobileGuide.GetAutoMovePriority() == SolteRex.Action.GuideAutoMovePriority.Second ? mobileGuide : null},
                new TargetData(){isObstacle = false, target = SearchEnemyTarget(enemies, agent.transform)},
                new TargetData(){isObstacle = true, target = SearchObstacleTarget(obstacles, SolteRex.Action.AutoTargetType.Second, agent.transform)},
                new TargetData(){isObstacle = false, target = mobileGuide != null && mobileGuide.GetAutoMovePriority() == SolteRex.Action.GuideAutoMovePriority.Third ? mobileGuide : null},
            }.Where(x => x.target != null);


            foreach (var data in targetDatas)
            {

                // The guide test comes first, so a guide entry yields GuideMoving and ends the
                // search.
                if(data.target is GuideObject)
                {
                    // Clears target and size so no earlier attack target remains while following
                    // the guide.
                    SetDefaultTarget(attitude);
                    attitude.targetGuide = (GuideObject)data.target;
                    attitude.isObstacle = data.isObstacle;
                    return new GuideMoving(attitude);
                }

                if (data.target is MonoBehaviour)
                {
                    currentTargetObj = (MonoBehaviour)data.target;
                    attitude.targetGuide = null;
                    attitude.isObstacle = data.isObstacle;
                    break;
                }
            }


            if (currentTargetObj != null)
            {
                // Without a collider no size can be taken, so the target is dropped and an Attack
                // with no target is returned.
                var charcol = currentTargetObj.GetComponentInChildren<Collider>();
                if(charcol == null)
                {
                    SetDefaultTarget(attitude);
                    Debug.LogError($"Target have no collision. Please check your prefab:{currentTargetObj.name}");
                }
                else
                {
                    attitude.target = currentTargetObj;
                    var size = charcol.bounds.size;
                    // The footprint is the wider horizontal extent, and Attack halves it as the
                    // rim radius; bounds of 2×1×3 give a targetSize of 3 and a radius of 1.5.
                    attitude.targetSize = Mathf.Max(size.x, size.z);
                }

            }
            else
            {
                SetDefaultTarget(attitude);
            }

            var nextTask = new Attack(attitude);
            return nextTask;
        }

        /// <summary>
        /// Pairs a candidate with whether it is an obstacle; target is an object so guides and
        /// MonoBehaviours share one list.
        /// </summary>
        class TargetData
        {
            public bool isObstacle;
            public object target;
        }

        /// <summary>
        /// 探索して最良の障害オブジェクトを返す
        /// </summary>
        /// <returns>最も近い生きている障害</returns>
        /// <param name="obstacles">Obstacles.</param>
        /// <param name="priority">自動ターゲットの優先度.</param>
        /// <param name="searcher">Searcher.</param>
        MonoBehaviour SearchObstacleTarget(IEnumerable<ObstacleObject> obstacles, SolteRex.Action.AutoTargetType priority, Transform searcher)
        {
            // Only obstacles with HP above zero, no hate and the requested priority are
            // considered, nearest first by squared distance.
            var sortedTargets = obstacles
                .Where(x => x.AutoPriority == priority)
                .Where(x => x.HasHP && !x.HasHate && x.CurrentHP.Value > 0)
                .OrderBy(x => (x.Obstacle.transform.position - searcher.position).sqrMagnitude);

            // 自分からの距離が近い順に
            foreach (var target in sortedTargets)
            {
                var destination = target.Obstacle.transform.position;
                NavMeshHit hit;
                var collider = target.Obstacle.GetComponentInChildren<Collider>();
                if (collider == null)
                {
                    Debug.LogError($"Target have no collision. Please check your prefab:{target.Obstacle.name}");
                }

                // The radius is the capsule radius or the larger of the box's x and z sizes; for
                // any other collider, or none, it stays 0.
                var radius = 0f;
                if (collider is CapsuleCollider)
                {
                    var capsule = (CapsuleCollider)collider;
                    radius = capsule.radius;
                }
                else if (collider is BoxCollider)
                {
                    var box = (BoxCollider)collider;
                    radius = Mathf.Max(box.size.x, box.size.z);
                }

                // Accepted when the navmesh has a point within radius*1.2+0.5 of the obstacle; a
                // capsule radius of 1 allows 1.7.
                if (NavMesh.SamplePosition(destination, out hit, radius * 1.2f + 0.5f, NavMesh.AllAreas))
                {
                    return target.Obstacle;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the nearest living enemy with a controller to which a complete navmesh path
        /// exists, or null; a missing capsule is only logged.
        /// </summary>
        MonoBehaviour SearchEnemyTarget(IEnumerable<EnemyCharacter> enemies, Transform searcher)
        {
            var sortedTargets = enemies
                .Where(x => x.Controller != null)
                .Where(x => !x.IsDead)
                .OrderBy(x => (x.Controller.transform.position - searcher.position).sqrMagnitude);

            foreach(var target in sortedTargets)
            {
                var destination = target.Controller.transform.position;
                var capsule = target.Controller.GetComponentInChildren<CapsuleCollider>();
                if (capsule == null)
                {
                    Debug.LogError($"Target have no CapsuleCollider. Please check your prefab:{target.Controller.name}");
                }

                // Partial or invalid paths are skipped, so an enemy cut off on the navmesh is
                // passed over for the next nearest one.
                if (NavMesh.CalculatePath(searcher.position, destination, NavMesh.AllAreas, path) && path.status == NavMeshPathStatus.PathComplete)
                {
                    return target.Controller;
                }
            }
            return null;
        }

        /// <summary>
        /// Same search as for enemies but without a death check: any player with a controller and a
        /// complete path qualifies.
        /// </summary>
        MonoBehaviour SearchPlayerTarget(IEnumerable<PlayerCharacter> players, Transform searcher)
        {
            var sortedTargets = players
                .Where(x => x.Controller != null)
                .OrderBy(x => (x.Controller.transform.position - searcher.position).sqrMagnitude);

            foreach(var target in sortedTargets)
            {
                var destination = target.Controller.transform.position;
                var capsule = target.Controller.GetComponentInChildren<CapsuleCollider>();
                if (capsule == null)
                {
                    Debug.LogError($"Target have no CapsuleCollider. Please check your prefab:{target.Controller.name}");
                }

                if (NavMesh.CalculatePath(searcher.position, destination, NavMesh.AllAreas, path) && path.status == NavMeshPathStatus.PathComplete)
                {
                    return target.Controller;
                }
            }
            return null;
        }

        /// <summary>
        /// Resets target, size and guide; isObstacle is left as it was.
        /// </summary>
        void SetDefaultTarget(Attitude attitude)
        {
            attitude.target = null;
            attitude.targetSize = 0f;
            attitude.targetGuide = null;
        }
    }
}

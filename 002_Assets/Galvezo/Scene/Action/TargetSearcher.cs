/*
 * Picks an automatic aim target for a skill: the nearest character, living enemy or damageable
 * obstacle within 10 units that lies inside an angular cone around the user's facing.
 * SearchNearestTarget chooses the candidate pool from the target kind of the skill's first
 * offensive action and from friend-or-foe relation to the user. It then hands the transforms to
 * SearchInternal, which filters by distance and angle and returns the closest, or null when none
 * qualifies.
 */
using System.Linq;
using Galvezo.Map;
using SolteRex;
using UnityEngine;

namespace Galvezo.Scene.Action
{
    public static class TargetSearcher
    {
        public static Transform SearchNearestTarget(SkillTimelineSetting timeline, PlayerCharacter self
            , PlayerCharacter[] characters, EnemyCharacter[] enemys, ObstacleObject[] obstacles
            , float effectiveAngle = 360f)
        {
            // No actions, or only counter actions, means there is nothing to aim at.
            if (!timeline.Actions.Any() || timeline.Actions.All(x => x.Target == SkillTarget.Counter))
            {
                return null;
            }

            // Actions with the Resource or Heal attack type are also skipped, so aiming follows
            // the first action that is none of counter, Resource or Heal.
            SkillActionSetting firstAction = timeline.Actions.Where(x => x.Target != SkillTarget.Counter)
                                                .Where(x => x.AttackType.Type != SkillAttackType.Resource && x.AttackType.Type != SkillAttackType.Heal)
                                                .FirstOrDefault();
            if (firstAction == null)
            {
                return null;
            }

            Transform[] targets = new Transform[0];
            // Every character other than the user; the relation filters below decide friend or
            // foe.
            var allies = characters.Where(x => x != self);
            var livingEnemies = enemys.Where(x => !x.IsDead);

            // Only obstacles that take part in friend-or-foe, have HP, carry no hate and still
            // have HP above zero can be aimed at.
            var livingEnemiesObstacles = obstacles.Where(x => x.Identification != IdentificationFriendOrFoe.Indifference).Where(x => x.HasHP).Where(x => !x.HasHate).Where(x => x.CurrentHP.Value > 0);
            switch (firstAction.Target)
            {
                case SkillTarget.Counter:
                    return null;

                case SkillTarget.Ally:
                case SkillTarget.Self:
                    // Drawn from the full character list, so here the user itself is a candidate
                    // if the relation check accepts it.
                    targets = characters.Where(x => RelationEvaluater.IsRelated(x.Identification, self.Identification))
                                        .Select(x => x.Controller.transform).ToArray();
                    var allieEnemies = livingEnemies.Where(x => RelationEvaluater.IsRelated(x.Identification, self.Identification)).Select(x => x.Controller.transform);
                    targets = targets.Concat(allieEnemies).ToArray();

                    var alliedObstacles = livingEnemiesObstacles.Where(x => RelationEvaluater.IsRelated(x.Identification, self.Identification)).Select(x => x.Obstacle.transform);
                    targets = targets.Concat(alliedObstacles).ToArray();
                    break;

                case SkillTarget.Enemy:
                    // Other characters, living enemies and obstacles that the relation check does
                    // not relate to the user.
                    targets = allies.Where(x => !RelationEvaluater.IsRelated(x.Identification, self.Identification))
                                    .Select(x => x.Controller.transform).ToArray();
                    allieEnemies = livingEnemies.Where(x => !RelationEvaluater.IsRelated(x.Identification, self.Identification)).Select(x => x.Controller.transform);
                    targets = targets.Concat(allieEnemies).ToArray();

                    alliedObstacles = livingEnemiesObstacles.Where(x => !RelationEvaluater.IsRelated(x.Identification, self.Identification)).Select(x => x.Obstacle.transform);
                    targets = targets.Concat(alliedObstacles).ToArray();
                    break;

                case SkillTarget.AllOneself:
                case SkillTarget.AssistOneself:
                    // These kinds ignore relation: every other character, living enemy and
                    // eligible obstacle is a candidate. Any target kind not listed leaves the
                    // array empty, so the result is null.
                    targets = allies.Select(x => x.Controller.transform).ToArray();
                    targets = targets.Concat(livingEnemies.Select(x => x.Controller.transform)).ToArray();
                    targets = targets.Concat(livingEnemiesObstacles.Select(x => x.Obstacle.transform)).ToArray();
                    break;
            }

            // The action's Angle is passed as a correction added to the user's facing.
            return SearchInternal(self.Controller.transform, targets, 10f, effectiveAngle, firstAction.Angle);
        }

        public static Transform SearchInternal(Transform self, Transform[] targets, float effectiveRange, float effectiveAngle, float correctionAngle)
        {
            // 実効範囲よりも外にあるものは除外し、
            // 藍われた実行角の範囲にあるもののみを抽出し、
            // 最も近いものをソートして取得する。
            return targets.Where(target => Vector3.Distance(target.position, self.position) <= effectiveRange)
                          .Where(target =>
                          {
                              // Direction from target to user in the XZ plane, in radians measured
                              // from +X toward +Z.
                              var angle = Mathf.Atan2(self.position.z - target.position.z, self.position.x - target.position.x);
                              // Shifted and wrapped so a target straight ahead scores 0: with yaw
                              // 0 and correction 0, a target one unit along +Z gives atan2(-1, 0)
                              // = -90°, plus 90 = 0; a target along +X gives 180 + 90 = 270.
                              var angleOrder = Mathf.Repeat(angle * Mathf.Rad2Deg + 90 + (self.eulerAngles.y + correctionAngle), 360f);
                              // Accepts half the cone on either side of 0. For example, a 90° cone
                              // accepts 0–45 and 315–360, and the default of 360 accepts every
                              // angle.
                              return angleOrder <= (effectiveAngle / 2) || angleOrder >= (360 - effectiveAngle / 2);
                          })
                          .OrderBy(target => Vector3.Distance(target.position, self.position))
                          .FirstOrDefault();
        }
    }
}

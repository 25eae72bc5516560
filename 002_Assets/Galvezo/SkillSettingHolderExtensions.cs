/*
 * Gathers the motion and effect names a skill needs. LookupSkillMotions widens one skill to itself
 * plus every skill reachable through the attainment and failure ids on its actions' attack types.
 * It then collects each skill's direction motion names and, optionally, the motions of skills that
 * enchants point to. LookupSkillEffects stays on one skill and merges its launch effects with the
 * effect of each action's ballistic or placement attack type. The helpers read skills, enchants
 * and normal attacks from the Locator singleton rather than from the loader argument, so results
 * depend on what that singleton holds.
 */
using System.Collections.Generic;
using System.Linq;
using SolteRex;

namespace Galvezo
{
    /// <summary>
    /// 設定情報を返却するSettingHolderを効率よくアクセスするための拡張系メソッド。
    /// </summary>
    public static class SkillSettingHolderExtensions
    {
        /// <summary>
        /// スキルの使用するモーション名を取得。
        /// </summary>
        /// <returns>スキルの使用するモーション名一覧</returns>
        /// <param name="loader">SkillSettingloader</param>
        /// <param name="skillId">スキルID</param>
        /// <param name="doLookupEnchantSkill">エンチャントスキルのモーションを検索するなら true </param>
        public static IEnumerable<string> LookupSkillMotions(
            this Generic.Skill.SettingHolder loader,
            SkillID skillId,
            bool doLookupEnchantSkill = true
        )
        {
            // Only the root skill is checked against the loader; if it is missing, the result is
            // empty.
            if (!loader.ContainsKey(skillId))
            {
                return Enumerable.Empty<string>();
            }
            // Empty names are removed after merging, so blank motion names never reach the caller.
            return FindDerivationSkills(skillId)
                .SelectMany(x => LookupSkillMotion(loader.GetOrDefault(x).Timeline, doLookupEnchantSkill))
                .Distinct()
                .Where(x => !string.IsNullOrEmpty(x));
        }

        /// <summary>
        /// storedSkills is one list shared across the whole recursion and works as a visited set.
        /// The top-level call passes null, which seeds both lists with the root. Trace: S derives
        /// D1 and D2, and D1 derives S. At the top, skillIds is [S, D1, D2], the targets are [D1,
        /// D2] and stored becomes [S, D1, D2]. Recursing into D1 finds only S, which Except
        /// removes, so D1 returns [S]. D2 returns []. The final Distinct gives [S, D1, D2], and the
        /// cycle ends because targets are stored before recursion.
        /// </summary>
        private static IEnumerable<SkillID> FindDerivationSkills(
            SkillID skillId,
            List<SkillID> storedSkills = null
        )
        {
            var timeline = Utility.Singleton<Locator>.Instance.Skill.GetOrDefault(skillId).Timeline;
            // スキル派生でどのモーションになるかわからないので、取得できる派生スキルを列挙しておく処理。
            var skillIds = new List<SkillID>();
            if (storedSkills == null)
            {
                skillIds.Add(skillId);
                storedSkills = new List<SkillID>() { skillId };
            }

            skillIds.AddRange(timeline.Actions
                .Where(x => !string.IsNullOrEmpty(x.AttackType.ConditionAttainmentSkillId.Value))
                .Select(x => x.AttackType.ConditionAttainmentSkillId));
            skillIds.AddRange(timeline.Actions
                .Where(x => !string.IsNullOrEmpty(x.AttackType.ConditionFailureSkillId.Value))
                .Select(x => x.AttackType.ConditionFailureSkillId));
            // Except also removes duplicates, so a skill named by both attainment and failure is
            // recursed into once.
            var targetSkillId = skillIds.Except(storedSkills).ToList();
            storedSkills.AddRange(targetSkillId);
            skillIds.AddRange(targetSkillId.SelectMany(x => FindDerivationSkills(x, storedSkills)));
            storedSkills.AddRange(skillIds);
            return skillIds.Distinct();
        }

        private static IEnumerable<string> LookupSkillMotion(SkillTimelineSetting timeline, bool doLookupEnchantSkill)
        {
            // Direction motion names are lower-cased here. Union drops duplicates, while names
            // coming from enchant skills keep their stored case.
            var motionNames = timeline.Directions.SelectMany(x => x.Motions).Select(y => y.MotionName.ToLower());

            if (doLookupEnchantSkill)
            {
                motionNames = motionNames.Union(LookupEnchantSkillMotions(timeline));
            }

            return motionNames;
        }

        /// <summary>
        /// Enchant ids missing from the Locator are skipped. Trade-skill categories read a skill id
        /// from value slot 1. NormalAttack reads a normal-attack id from the same slot and expands
        /// it to that attack's skills. Any other category adds nothing.
        /// </summary>
        private static IEnumerable<string> LookupEnchantSkillMotions(SkillTimelineSetting timeline)
        {
            var enchants = Utility.Singleton<Locator>.Instance.Enchant;
            var skill = Utility.Singleton<Locator>.Instance.Skill;

            return timeline.Actions
                .SelectMany(x => x.EnchantIds)
                .SelectMany(x =>
                {
                    var setting = enchants.GetOrDefault(x);
                    if (setting == null)
                    {
                        return Enumerable.Empty<string>();
                    }

                    switch (setting.Category)
                    {
                        case EnchantCategory.TradeSkill:
                        case EnchantCategory.TradeSkillInvisibly:
                            return ExtractSkillMotion(new SkillID(setting.Values.ToString(1)));
                        case EnchantCategory.NormalAttack:
                            {
                                var normalAttackId = new NormalAttackID(setting.Values.ToString(1));
                                var normalAttack = Utility.Singleton<Locator>.Instance.NormalAttack.GetOrDefault(normalAttackId);
                                if (normalAttack != null)
                                {
                                    return ExtractSkillMotion(normalAttack.skills.Select(y => new SkillID(y.Value)));
                                }
                                // Reached when the normal-attack id is unknown, so control falls
                                // through to the empty result below.
                                break;
                            }
                    }

                    return Enumerable.Empty<string>();
                });
        }

        /// <summary>
        /// Reads only the referenced skill's own direction motions, without following its
        /// derivations or enchants.
        /// </summary>
        private static IEnumerable<string> ExtractSkillMotion(SkillID skillId)
        {
            return Utility.Singleton<Locator>.Instance.Skill.GetOrDefault(skillId).Timeline.Directions.SelectMany(x => x.Motions).Select(x => x.MotionName);
        }

        private static IEnumerable<string> ExtractSkillMotion(IEnumerable<SkillID> skillIds) => skillIds.SelectMany(ExtractSkillMotion);

        /// <summary>
        /// スキルに必要なエフェクトを取得。
        /// </summary>
        /// <returns>スキルに必要なエフェクト名一覧</returns>
        /// <param name="loader">SkillSettingloader</param>
        /// <param name="skillId">スキルID</param>
        public static IEnumerable<string> LookupSkillEffects(
            this Generic.Skill.SettingHolder loader,
            SkillID skillId
        )
        {
            if (!loader.ContainsKey(skillId))
            {
                return Enumerable.Empty<string>();
            }
            var timeline = loader.GetOrDefault(skillId).Timeline;
            // Launch effect ids are taken as stored, while attack-type effects are lower-cased.
            var effects = timeline.Directions.SelectMany(x => x.Effects.Select(y => y.LaunchEffectID));
            return effects
                .Union(timeline.Actions.Select(x => loader.LookupAttackTypeEffect(x)))
                .Distinct()
                .Where(x => !string.IsNullOrEmpty(x));
        }

        private static string LookupAttackTypeEffect(this Generic.Skill.SettingHolder loader, SkillActionSetting action)
        {
            return LookupAttackTypeEffect(loader, action.AttackType);
        }

        /// <summary>
        /// Only Ballistic and Placement carry an effect. Every other type returns null, which
        /// LookupSkillEffects removes with its empty-string filter.
        /// </summary>
        private static string LookupAttackTypeEffect(this Generic.Skill.SettingHolder loader, SkillAttackTypeSetting attackType)
        {
            switch (attackType.Type)
            {
                case SkillAttackType.Ballistic:
                    // The cast relies on Type, which BallisticAttackType's constructor sets to
                    // Ballistic and which has only a private setter.
                    return ((BallisticAttackType)attackType).BallisticEffectID.ToLower();

                case SkillAttackType.Placement:
                    return ((PlacementAttackType)attackType).EffectID.ToLower();
            }
            return null;
        }
    }
}

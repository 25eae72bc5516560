/*
 * Loads effect prefabs through a cache of capacity 100, mapping each name to bundle
 * "effects/<name>" and symbolic asset "<name>.prefab". Initialize gathers every effect name the
 * enchant settings can need, adds a fixed list of common effects, and preloads the union.
 * FindCache then reads prefabs already in the cache without waiting. LoadEnchantEffectNames needs
 * the Locator singleton's enchant, normal-attack and skill data to be ready when Initialize runs.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UniRx;
using UnityEngine;

using SolteRex;

namespace Galvezo.Asset {
    public static class EffectLoader {
        private static readonly string effectBundlePrefix = "effects/{0}";
        private static readonly string effectExtension = "{0}.prefab";

        private static CacheLoader<GameObject> loader = new CacheLoader<GameObject>(100);

        /// <summary>
        /// These names are preloaded by Initialize whatever the enchant data contains.
        /// </summary>
        private static List<string> genericEffectNames = new List<string> {
            // 打撃ヒットエフェクト
            "fx_hit_00",
            // 打撃ヒットエフェクト(2種類目)
            "hit_01b",
            // 回復
            "fx_Heal_00_f",
            // 気絶
            "Stun",
            // 敵出現
            "fx_EnemyEmerge",
            // リアクション
            "fx_gg_reaction_counter_f",
            "fx_gg_reaction_fail_f",
            "fx_gg_reaction_invalid_f",
            "fx_gg_reaction_reduce_f",
        };

        public static GameObject FindCache(string key) {
            return loader.FindCache(key);
        }

        public static void Clear() {
            loader.Clear();
        }

        public static void Compress() {
            loader.Compress();
        }

        public static IObservable<GameObject> LoadEffectAsync(string effectName) {
            return loader.LoadAsync(new AssetBundlePath(string.Format(effectBundlePrefix, effectName)), new AssetPath(string.Format(effectExtension, effectName), isSymbol: true));
        }

        public static IObservable<Unit> LoadEffectsAsync(IEnumerable<string> names) {
            var tasks =
                names.Distinct().Where(x => !string.IsNullOrEmpty(x)).Select(LoadEffectAsync);
            return tasks.WhenAll().Select(_ => Unit.Default);
        }

        /// <summary>
        /// The HashSet removes names that appear both in the enchant data and in the fixed list.
        /// LoadEffectsAsync then skips any null or empty names that come in through the enchant
        /// fields.
        /// </summary>
        public static IObservable<Unit> Initialize() {
            var required = new HashSet<string>();
            required.UnionWith(LoadEnchantEffectNames());
            required.UnionWith(genericEffectNames);
            return EffectLoader.LoadEffectsAsync(required);
        }

        private static HashSet<string> LoadEnchantEffectNames() {
            var required = new HashSet<string>();
            // Every setting adds its effect and disappear-effect IDs. Its category then decides
            // which value, if any, names further effects; categories not listed add nothing more.
            foreach (var enchantSetting in Utility.Singleton<Locator>.Instance.Enchant.Settings)
            {
                required.Add(enchantSetting.EffectId);
                required.Add(enchantSetting.DisappearEffectId);

                switch (enchantSetting.Category)
                {
                    // The value at index 1 is read as a normal-attack ID. When that attack exists,
                    // the effects of all its skills are added once each.
                    case EnchantCategory.NormalAttackModification:
                        var normalAttackID = new NormalAttackID(enchantSetting.Values.ToString(1));
                        var normalAttackSetting = Utility.Singleton<Locator>.Instance.NormalAttack.GetOrDefault(normalAttackID);
                        if (normalAttackSetting != null)
                        {
                            var effects = normalAttackSetting.skills
                                .Select(x => Utility.Singleton<Locator>.Instance.Skill.LookupSkillEffects(x))
                                .SelectMany(x => x)
                                .Distinct();
                            foreach (var it in effects)
                            {
                                required.Add(it);
                            }
                        }
                        break;
                    // The skill named at index 1 is checked with ContainsKey first; an unknown ID
                    // adds nothing.
                    case EnchantCategory.Enchant: // 同じ能力のものにもう1つ能力をエンチャント
                        var skillID = new SkillID(enchantSetting.Values.ToString(1));
                        if (Utility.Singleton<Locator>.Instance.Skill.ContainsKey(skillID))
                        {
                            var effects = Utility.Singleton<Locator>.Instance.Skill.LookupSkillEffects(skillID);
                            required.UnionWith(effects);
                        }

                        break;
                    // The effects of the skill named at index 1 are looked up and added.
                    case EnchantCategory.SkillModification:
                        var skillID2 = new SkillID(enchantSetting.Values.ToString(1));
                        required.UnionWith(Utility.Singleton<Locator>.Instance.Skill.LookupSkillEffects(skillID2));
                        break;
                    // These categories hold an effect name directly among their values: index 3
                    // for Heal, 9 for Barrier, 5 for KakuekiGaugeUp and 2 for EvasionUp.
                    case EnchantCategory.Heal:                
                        required.Add(enchantSetting.Values.ToString(3));
                        break;
                    case EnchantCategory.Barrier:
                        required.Add(enchantSetting.Values.ToString(9));
                        break;

                    case EnchantCategory.KakuekiGaugeUp:
                        required.Add(enchantSetting.Values.ToString(5));
                        break;

                    case EnchantCategory.EvasionUp:
						required.Add(enchantSetting.Values.ToString(2));
                        break;
                }
            }
            return required;
        }
    }
}

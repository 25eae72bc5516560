/*
 * Turns a JSON array of mastery records into one MasterySetting per mastery id and serves them
 * through a cache-backed holder. Rows that share a masteryId are merged. The first row seen
 * supplies the name, description and combat power value, and every row, that first one included,
 * adds one enchant entry. Each enchant's grant condition is chosen per row by ToGrantCondition.
 * SettingHolder passes the Deserializer to its base class and looks settings up by MasteryId,
 * returning null when an id is absent.
 */
using SolteRex;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Galvezo.Generic.Mastery
{

    /// <summary>
    /// デシリアライザ
    /// </summary>
    internal class Deserializer : IDeserializer<Dictionary<MasteryId, MasterySetting>>
    {

        /// <summary>
        /// テキストをデシリアライズする<br/>
        /// </summary>
        public Dictionary<MasteryId, MasterySetting> Deserialize(string text)
        {

            Mastery[] records = (Mastery[])JsonHelper.FromJson<Mastery>(text);
            Dictionary<MasteryId, MasterySetting> result = new Dictionary<MasteryId, MasterySetting>();

            for (int i = 0; i < records.Length; i++)
            {
                var id = new MasteryId(records[i].masteryId);

                // Only the first row for an id creates the setting, so name, description and
                // totalCombatPowerCorrectionBaseValue on later rows with the same id are ignored.
                if (!result.ContainsKey(id))
                {
                    result.Add(id, new MasterySetting
                    {
                        nameId = records[i].name,
                        descriptionId = records[i].description,
                        enchants = new List<MasteryEnchantSetting>(),
                        totalCombatPowerCorrectionBaseValue = records[i].totalCombatPowerCorrectionBaseValue
                    });
                }

                // This runs for every row, so three rows with the same masteryId give one setting
                // with three enchants, kept in row order.
                result[id].enchants.Add(new MasteryEnchantSetting()
                {
                    messageId = records[i].messageId,
                    enchantId = new EnchantID(records[i].enchantId),
                    grantTarget = records[i].grantObject,
                    grantCondition = ToGrantCondition(records[i])
                });


            }
            return result;
        }

        /// <summary>
        /// Picks one condition kind per row by precedence: a non-empty characterId gives C,
        /// otherwise a non-empty affiliatedPersonId gives B, otherwise A. A row holding both ids
        /// becomes C and its person id is dropped.
        /// </summary>
        private GrantCondition ToGrantCondition(Mastery setting)
        {
            // Group A converts all four arrays with Array.ConvertAll, which throws
            // ArgumentNullException on a null array. An A row therefore needs rarity, nenSkill,
            // jankenAttribute and affiliatedGroupId present, even if empty.
            if (!string.IsNullOrEmpty(setting.characterId))
            {
                // 条件Cのパターン(キャラID指定)
                return new GrantConditionGroupC()
                {
                    Type = GrantType.C,
                    characterId = setting.characterId,
                };

            }
            else if (!string.IsNullOrEmpty(setting.affiliatedPersonId))
            {
                // 条件Bのパターン(個人的所属指定)
                return new GrantConditionGroupB()
                {
                    Type = GrantType.B,
                    affiliatePersonCondition = new AffiliatedPersonId(setting.affiliatedPersonId)
                };

            }
            else
            {
                // 条件Aのパターン
                return new GrantConditionGroupA()
                {
                    Type = GrantType.A,
                    rarityCondition = Array.ConvertAll(setting.rarity, Generic.Deserializer.ToCharacterRarity).ToList(),
                    nenCondition = Array.ConvertAll(setting.nenSkill, Generic.Deserializer.ToNen).ToList(),
                    jankenCondition = Array.ConvertAll(setting.jankenAttribute, Generic.Deserializer.ToJanken).ToList(),
                    affiliateGroupCondition = Array.ConvertAll(setting.affiliatedGroupId, x => new AffiliatedGroupId(x)).ToList()
                };
            }
        }

        /// <summary>
        /// レコード<br/>
        /// Jsonデシリアライズ用
        /// </summary>
        [Serializable]
        private struct Mastery
        {
            /// <summary>
            /// Grouping key: rows with equal values are merged into one MasterySetting.
            /// </summary>
            public string masteryId;
            public string name;
            public string messageId;
            public string characterId;
            public string description;
            public string enchantId;
            /// <summary>
            /// Copied unchanged into MasteryEnchantSetting.grantTarget.
            /// </summary>
            public int grantObject;
            public string[] jankenAttribute;
            public string affiliatedPersonId;
            public string[] affiliatedGroupId;
            public string[] nenSkill;
            public int[] rarity;
            public float totalCombatPowerCorrectionBaseValue;
        }
    }

    /// <summary>
    /// 修行設定を保持するクラス
    /// </summary>
    public class SettingHolder : AbstractKeyValueSettingHolder<MasteryId, MasterySetting>
    {

        public SettingHolder(string key) : base(key, new Deserializer())
        {
        }

        /// <summary>
        /// Returns null for an unknown id, and logs the error only when the id's Value is
        /// non-empty, so an empty id is a silent miss.
        /// </summary>
        public MasterySetting GetOrDefault(MasteryId id)
        {
            if (!Cache.ContainsKey(id))
            {
                if (!string.IsNullOrEmpty(id.Value))
                {
                    Debug.LogErrorFormat("{0} -> 存在しないMasteryIdです。", id);
                }
                return null;
            }
            return Cache[id];
        }
    }
}

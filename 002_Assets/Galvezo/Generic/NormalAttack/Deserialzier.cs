/*
 * Reads a JSON array of normal-attack records, each an id with a list of skill ids, into
 * NormalAttackSetting objects keyed by NormalAttackID, and serves them through SettingHolder.
 * Skills keep the order they have in the record.
 */
using SolteRex;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Galvezo.Generic.NormalAttack
{
    /// <summary>
    /// デシリアライザ
    /// </summary>
    internal class Deserializer : IDeserializer<Dictionary<NormalAttackID, NormalAttackSetting>>
    {

        /// <summary>
        /// テキストをデシリアライズする<br/>
        /// </summary>
        public Dictionary<NormalAttackID, NormalAttackSetting> Deserialize(string text)
        {

            NormalAttack[] records = (NormalAttack[])JsonHelper.FromJson<NormalAttack>(text);
            Dictionary<NormalAttackID, NormalAttackSetting> result = new Dictionary<NormalAttackID, NormalAttackSetting>();

            for (int i = 0; i < records.Length; i++)
            {
                var id = new NormalAttackID(records[i].id);
                // Indexer assignment, so a later record with the same id replaces the earlier one
                // instead of merging its skills. The list capacity equals the skill count.
                result[id] = new NormalAttackSetting
                {
                    id = id,
                    skills = new List<SkillID>(records[i].skill.Length)
                };

                // skill must be non-null; an empty array gives an empty skills list.
                for (int j = 0; j < records[i].skill.Length; j++)
                {
                    result[id].skills.Add(new SkillID(records[i].skill[j]));
                }
            }
            return result;
        }

        /// <summary>
        /// レコード<br/>
        /// Jsonデシリアライズ用
        /// </summary>
        [Serializable]
        private struct NormalAttack
        {
            public string id;
            public string[] skill;
        }
    }

    /// <summary>
    /// キャラ固有技設定を保持するクラス
    /// </summary>
    public class SettingHolder : AbstractKeyValueSettingHolder<NormalAttackID, NormalAttackSetting>
    {

        public SettingHolder(string key) : base(key, new Deserializer())
        {
        }

        /// <summary>
        /// Returns null for an unknown id, and logs only when the id's Value is non-empty.
        /// </summary>
        public NormalAttackSetting GetOrDefault(NormalAttackID id)
        {
            if (!Cache.ContainsKey(id))
            {
                if (!string.IsNullOrEmpty(id.Value))
                {
                    Debug.LogErrorFormat("{0} -> 存在しないNormalAttackIdです。", id);
                }
                return null;
            }
            return Cache[id];
        }
    }
}

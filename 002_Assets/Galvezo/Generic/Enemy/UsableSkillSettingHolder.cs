/*
 * Caches each AI group's usable skill ids, one group per JSON body, keyed by AiGroupId.
 */
using SolteRex.Action;
using System.Linq;
using UnityEngine;

namespace Galvezo.Generic.Enemy
{
    public class UsableSkillSettingHolder : AbstractKeyValueSettingHolder<AiGroupId, SolteRex.SkillID[], System.Collections.Generic.KeyValuePair<AiGroupId, SolteRex.SkillID[]>>
    {
        public UsableSkillSettingHolder(string key) : base(key, new UsableSkillDeserializer())
        {
        }

        /// <summary>
        /// Compares the given id with each cached group's Value, so the cost grows with the number
        /// of groups loaded.
        /// </summary>
        public override bool IsLoaded(string id)
        {
            return Cache.Any(x => x.Key.Value == id);
        }

        public override void Add(string jsonName, string body)
        {
            var setting = deserializer.Deserialize(body);
            Cache[setting.Key] = setting.Value;
        }

        public System.Collections.Generic.IEnumerable<SolteRex.SkillID> GetUsableSkillIds(AiGroupId aiGroupId)
        {
            // An unknown group returns an empty sequence. A non-empty id is logged as a plain
            // message rather than an error, and an empty id is silent.
            if (!Cache.ContainsKey(aiGroupId))
            {
                if (!string.IsNullOrEmpty(aiGroupId.Value))
                {
                    Debug.LogFormat("{0} -> 存在しないEnemyAiGroupIdです", aiGroupId.Value);
                }
                return Enumerable.Empty<SolteRex.SkillID>();
            }
            return Cache[aiGroupId];
        }
    }
}

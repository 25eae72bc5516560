/*
 * Caches enemy master settings keyed by their own id, one enemy per JSON body.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Galvezo.Generic.Enemy
{
    public class MasterSettingHolder : AbstractKeyValueSettingHolder<string, EnemyMasterSetting, EnemyMasterSetting>
    {
        public MasterSettingHolder(string key) : base(key, new MasterDeserializer())
        {
        }

        public IEnumerable<EnemyMasterSetting> Settings { get { return Cache.Values; } }

        /// <summary>
        /// Loaded state is judged by enemy id, not by JSON name, so callers must pass the enemy id
        /// here.
        /// </summary>
        public override bool IsLoaded(string id)
        {
            return Cache.ContainsKey(id);
        }

        public override void Add(string jsonName, string body)
        {
            var setting = deserializer.Deserialize(body);
            // The jsonName argument is ignored. The key comes from the parsed record, and a
            // repeated id overwrites the earlier entry.
            Cache[setting.id] = setting;
        }

        public EnemyMasterSetting GetOrDefault(string id)
        {
            if (!Cache.ContainsKey(id))
            {
                if (!string.IsNullOrEmpty(id))
                {
                    Debug.LogErrorFormat("{0} -> 存在しないEnemyIdです。", id);
                }
                return null;
            }
            return Cache[id];
        }
    }
}

/*
 * Collects enchant master data from several JSON bodies into one cache keyed by EnchantID. It
 * remembers which JSON names have been added, so IsLoaded can answer per name.
 */
using SolteRex;
using System.Collections.Generic;
using UnityEngine;

namespace Galvezo.Generic.Enchant
{
    public class MasterSettingHolder : AbstractKeyValueSettingHolder<EnchantID, EnchantSetting>
    {
        public MasterSettingHolder(string key) : base(key, new MasterDeserializer())
        {
        }

        public IEnumerable<EnchantSetting> Settings { get { return Cache.Values; } }

        private List<string> loadedJsonNames = new List<string>();

        public override bool IsLoaded(string id)
        {
            return loadedJsonNames.Contains(id);
        }

        /// <summary>
        /// Entries from a later body overwrite entries with the same id instead of replacing the
        /// whole cache.
        /// </summary>
        public override void Add(string jsonName, string body)
        {
            loadedJsonNames.Add(jsonName);
            var newCache = deserializer.Deserialize(body);
            foreach (var pair in newCache)
            {
                Cache[pair.Key] = pair.Value;
            }
        }

        public override void Clear()
        {
            base.Clear();
            loadedJsonNames.Clear();
        }

        /// <summary>
        /// Returns null for an unknown id. An error is logged only when the id's Value is
        /// non-empty, so an empty id counts as no enchant.
        /// </summary>
        public EnchantSetting GetOrDefault(EnchantID id)
        {
            if (!Cache.ContainsKey(id))
            {
                if (!string.IsNullOrEmpty(id.Value))
                {
                    Debug.LogErrorFormat("{0} -> 存在しないEnchantIdです。", id);
                }
                return null;
            }
            return Cache[id];
        }
    }
}

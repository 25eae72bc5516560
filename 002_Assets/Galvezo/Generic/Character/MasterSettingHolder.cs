/*
 * Key-value holder for character master settings, keyed by master id, that plugs
 * MasterDeserializer into AbstractKeyValueSettingHolder and reads the resulting Cache.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Galvezo.Generic.Character
{
    public class MasterSettingHolder : AbstractKeyValueSettingHolder<string, CharacterMasterSetting>
    {
        public MasterSettingHolder(string key) : base(key, new MasterDeserializer())
        {
        }

        public bool Contains(string masterId)
        {
            return Cache.ContainsKey(masterId);
        }

        public IEnumerable<CharacterMasterSetting> GetAllSetting()
        {
            return Cache.Values;
        }

        /// <summary>
        /// An unknown id returns null. The error is logged only when the id is non-empty, so null
        /// or empty ids fall through quietly to null.
        /// </summary>
        public CharacterMasterSetting GetOrDefaul(string masterId)
        {
            if(!Cache.ContainsKey(masterId))
            {
                if(!string.IsNullOrEmpty(masterId))
                {
                    Debug.LogErrorFormat("{0} -> 存在しないCharacterIdです。", masterId);
                }
                return null;
            }
            return Cache[masterId];
        }
    }
}

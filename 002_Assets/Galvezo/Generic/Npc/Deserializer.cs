/*
 * Reads lobby NPC placement records from a JSON array and serves them by NPC id. Each record's
 * strings and category go through the shared Generic.Deserializer converters, and the three
 * coordinates are combined into one Vector3. LobbySettingHolder offers lookup by id, the full list
 * of settings, and the set of effect ids in use.
 */
using SolteRex;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Galvezo.Generic.Npc
{
    internal class LobbyDeserializer : IDeserializer<Dictionary<string, LobbyNpcSetting>>
    {
        public Dictionary<string, LobbyNpcSetting> Deserialize(string text)
        {
            LobbyNpc[] records = (LobbyNpc[])JsonHelper.FromJson<LobbyNpc>(text);
            var result = new Dictionary<string, LobbyNpcSetting>(records.Length);

            for (int i = 0; i < records.Length; i++)
            {
                string id = Deserializer.ToString(records[i].npcId);
                // Indexer assignment: when an npcId repeats, the last record is kept.
                result[id] = new LobbyNpcSetting
                {
                    id = id,
                    category = Deserializer.ToLobbyNpcCategory(records[i].category),
                    categoryParameter = Deserializer.ToString(records[i].categoryParameter),
                    modelId = Deserializer.ToString(records[i].modelId),
                    motionId = Deserializer.ToString(records[i].motionId),
                    effectId = Deserializer.ToString(records[i].effectId),
                    position = new Vector3(records[i].positionX, records[i].positionY, records[i].positionZ),
                    angle = records[i].angle
                };
            }

            return result;
        }

        /// <summary>
        /// レコード<br/>
        /// Jsonデシリアライズ用
        /// </summary>
        [Serializable]
        private struct LobbyNpc
        {
            public string npcId;
            public string category;
            public string categoryParameter;
            public string modelId;
            public string motionId;
            public string effectId;
            public float positionX;
            public float positionY;
            public float positionZ;
            public float angle;
        }
    }

    public class LobbySettingHolder : AbstractKeyValueSettingHolder<string, LobbyNpcSetting>
    {
        public LobbySettingHolder(string key) : base(key, new LobbyDeserializer())
        {
        }

        /// <summary>
        /// Returns null for an unknown id and logs an error unless the id is null or empty.
        /// </summary>
        public LobbyNpcSetting GetOrDefaultLobbyNpcSetting(string lobbyNpcId)
        {
            if (!Cache.ContainsKey(lobbyNpcId))
            {
                if (!string.IsNullOrEmpty(lobbyNpcId))
                {
                    Debug.LogErrorFormat("{0} -> 存在しないLobbyNpcIdです。", lobbyNpcId);
                }
                return null;
            }
            return Cache[lobbyNpcId];
        }

        public IEnumerable<LobbyNpcSetting> GetAllLobbyNpcSetting()
        {
            return Cache.Values;
        }

        /// <summary>
        /// Lists each non-empty effectId once; for example, NPCs with effects "e1", "", "e1" and
        /// "e2" give "e1" and "e2". The query is lazy, so it reads the cache when it is enumerated,
        /// not when it is called.
        /// </summary>
        public IEnumerable<string> GetUseEffectIds()
        {
            return Cache.Select(i => i.Value.effectId)
                        .Where(i => !string.IsNullOrEmpty(i))
                        .Distinct();
        }
    }
}

/*
 * Parses two kinds of skit JSON. BattleDeserializer turns a record of frames into a
 * BattleSkitSetting, building each frame's position from two floats and its scale as a uniform
 * Vector2. BattleSettingHolder caches those results by skit id and answers questions about total
 * play time and frames. QuestDeserilizer reads its JSON through MiniJSON as untyped lists and
 * dictionaries, and turns each entry of the components list into a command through
 * SkitSettingConverter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolteRex;
using UnityEngine;
using Galvezo.Skit;
using Galvezo.Skit.Component;

namespace Galvezo.Generic.Skit
{
    public class BattleDeserializer : IDeserializer<BattleSkitSetting>
    {
        [Serializable]
        private struct BattleSkit
        {
            public string id;
            public Frame[] frames;
        }

        [Serializable]
        private struct Frame
        {
            public string message;
            public int balloon;
            public bool usesIcon;
            public string iconId;
            public float positionX;
            public float positionY;
            public float scale;
            public float duration;
        }

        public BattleSkitSetting Deserialize(string text)
        {
            // Only the first parsed record is used; an empty result fails on the index.
            var dto = JsonHelper.FromJson<BattleSkit>(text)[0];
            var setting = new BattleSkitSetting()
            {
                skitId = new BattleSkitId(dto.id),
                frames = new List<BattleSkitFrame>(dto.frames.Length),
            };
            for (var i = 0; i < dto.frames.Length; i++)
            {
                setting.frames.Add(new BattleSkitFrame()
                {
                    message = dto.frames[i].message,
                    baloon = dto.frames[i].balloon,
                    useIcon = dto.frames[i].usesIcon,
                    iconId = new IconID(dto.frames[i].iconId),
                    position = new Vector2(dto.frames[i].positionX, dto.frames[i].positionY),
                    scale = Vector2.one * dto.frames[i].scale,
                    duration = dto.frames[i].duration,
                });
            }
            return setting;
        }
    }

    public class BattleSettingHolder : AbstractKeyValueSettingHolder<BattleSkitId, BattleSkitSetting, BattleSkitSetting>
    {
        public BattleSettingHolder(string key) : base(key, new BattleDeserializer())
        {
            
        }

        public override bool IsLoaded(string id)
        {
            return Cache.Any(x => x.Key.Value == id);
        }
        
        /// <summary>
        /// The first argument is ignored and the key is the parsed skit id, so a repeated id
        /// overwrites the earlier setting.
        /// </summary>
        public override void Add(string a, string body)
        {
            var setting = deserializer.Deserialize(body);
            Cache[setting.skitId] = setting;
        }

        /// <summary>
        /// Sums the durations of all frames; for example durations 1.0, 0.5 and 2.0 give 3.5. An
        /// unknown id returns 0 and logs nothing.
        /// </summary>
        public float GetTotalPlayTime(BattleSkitId id)
        {
            if (Cache.ContainsKey(id))
            {
                return Cache[id].frames.Sum(x => x.duration);
            }

            return 0;
        }

        /// <summary>
        /// Unknown ids return an empty array, with an error logged only when the id is non-empty.
        /// Known ids return a new array, so reordering or replacing its entries leaves the cached
        /// list unchanged.
        /// </summary>
        public BattleSkitFrame[] GetFrames(BattleSkitId id)
        {
            if (!Cache.ContainsKey(id))
            {
                if (!string.IsNullOrEmpty(id.Value))
                {
                    Debug.LogErrorFormat("{0} -> 存在しないBattleSkitIdです。", id);
                }
                return Enumerable.Empty<BattleSkitFrame>().ToArray();
            }
            return Cache[id].frames.ToArray();
        }
    }

    public class QuestDeserilizer : IDeserializer<SkitSetting>
    {
        /// <summary>
        /// The JSON key names read from the first record's dictionary.
        /// </summary>
        private const string id = "skitId";
        private const string components = "components";

        public SkitSetting Deserialize(string text)
        {
            // The casts assume the top level is a list whose first entry is an object; input of
            // any other shape throws here.
            var dataSet = (IList<object>)MiniJSON.Json.Deserialize(text);
            var loadedJson = (Dictionary<string, object>)dataSet[0];

            // Commands keep the JSON order. Components for which SettingToCommand returns null are
            // dropped without notice.
            var commands = ((IList<object>)loadedJson[components])
                .Select(x => SkitSettingConverter.SettingToCommand((Dictionary<string, object>)x))
                .Where(x => x != null).ToList();
            return new SkitSetting()
            {
                skitId = Deserializer.ToSkitId(loadedJson[id]),
                commands = commands,
            };
        }
    }
}

/*
 * Caches skit settings keyed by SkitID. Add parses a text body and stores the result under the ID
 * found inside it, and the lookups return either the whole skit or the names used by its PlayBgm
 * commands.
 */
using System.Collections.Generic;
using System.Linq;
using Galvezo.Skit.Component;
using UnityEngine;

namespace Galvezo.Generic.Skit
{
    /// <summary>
    /// クエストの設定値を管理するクラス
    /// </summary>
    public class QuestSettingHolder : AbstractKeyValueSettingHolder<SolteRex.SkitID, SkitSetting, SkitSetting>
    {
        public QuestSettingHolder(string key) : base(key, new QuestDeserilizer())
        {}

        public override bool IsLoaded(string id)
        {
            // Walks every cached key and compares its string Value, so the cost grows with the
            // number of loaded skits.
            return Cache.Any(x => x.Key.Value == id);
        }

        public override void Add(string a, string body)
        {
            var setting = deserializer.Deserialize(body);
            // The key comes from the parsed body, so a body whose ID is already cached replaces
            // the earlier setting.
            Cache[setting.skitId] = setting;
        }

        public SkitSetting GetOrDefault(SolteRex.SkitID id)
        {
            if (Cache.ContainsKey(id) == false)
            {
                // An empty ID returns null without logging; only a non-empty unknown ID is logged
                // as an error.
                if (!string.IsNullOrEmpty(id.Value))
                {
                    Debug.LogErrorFormat("{0} -> 存在しないSkitIdです。", id);
                }
                return null;
            }

            return Cache[id];
        }

        public IEnumerable<string> GetUseBgmNames(SolteRex.SkitID id)
        {
            var skit = GetOrDefault(id);
            if (skit == null)
            {
                return null;
            }

            // Names follow command order and keep repeats; an unknown ID gives null instead of an
            // empty sequence.
            return skit.commands.Where(i => i is PlayBgm).Select(i => ((PlayBgm)i).Name).ToList();
        }
    }
}

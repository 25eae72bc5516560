/*
 * Keeps deserialized skill settings in the base holder's Cache, keyed by SkillID, and a second
 * dictionary keyed by SkillTimelineID so a timeline can be found without its skill. Add, Clear and
 * OverrideSettings each update both dictionaries, which keeps them in step. Lookups go through
 * ContainsKey and GetOrDefault, and GetOrDefault returns null for unknown ids.
 */
using System.Collections.Generic;
using System.Linq;
using SolteRex;

namespace Galvezo.Generic.Skill
{
    public class SettingHolder : AbstractKeyValueSettingHolder<SkillID, SkillSetting, SkillSetting>
    {
        // SkillTimelineIdをKeyとしたキャッシュ
        private Dictionary<SkillTimelineID, SkillTimelineSetting> timelineCache = new Dictionary<SkillTimelineID, SkillTimelineSetting>();
        
        /// <summary>SkillIDのリストを返します </summary>
        public IEnumerable<SkillID> SkillIds
        {
            // Returns the live key collection, so it changes whenever settings are added or
            // replaced.
            get { return this.Cache.Keys; }
        }

        public SettingHolder(string key) : base(key , new SkillDeserializer())
        {
        }
        public override void Clear()
        {
            base.Clear();
            // Clearing the timeline dictionary too keeps it from holding timelines whose skills
            // are gone.
            timelineCache.Clear();
        }

        public override bool IsLoaded(string id)
        {
            // Scans every entry and compares the raw string value, so the cost grows with the
            // number of loaded skills.
            return this.Cache.Any(x => x.Key.Value == id);
        }

        public override void Add(string id, string body)
        {
            var setting = this.deserializer.Deserialize(body);
            // The indexer overwrites an entry with the same ID, so adding a skill again replaces
            // it.
            this.Cache[setting.ID] = setting;
            // When two skills share a timeline ID, the one added last wins.
            timelineCache[setting.Timeline.ID] = setting.Timeline;
        }

        /// <summary>idに対応するSkillSettingが登録されているかを返します</summary>
        /// <param name="id">SkillID</param>
        /// <returns>true:登録されている false:登録されていない</returns>
        public bool ContainsKey(SkillID id)
        {
            return this.Cache.ContainsKey(id);
        }

        /// <summary>SkillIDに対応するSkillSettingを返します</summary>
        /// <param name="id">SkillID</param>
        /// <returns>SkillSetting</returns>
        public SkillSetting GetOrDefault(SkillID id)
        {
            if (!this.Cache.ContainsKey(id))
            {
                // An empty or null id returns null without logging; only a non-empty unknown id is
                // reported.
                if (!string.IsNullOrEmpty(id.Value))
                {
                    UnityEngine.Debug.LogErrorFormat("{0} -> 存在しないSkillIdです。", id);
                }
                return null;
            }

            return this.Cache[id];
        }


        /// <summary>timelineIdに対応するSkillTimelineSettingが登録されているかを返します</summary>
        /// <param name="id">SkillTimelineID</param>
        /// <returns>true:登録されている false:登録されていない</returns>
        public bool ContainsKey(SkillTimelineID id)
        {
            return this.timelineCache.ContainsKey(id);
        }

        /// <summary>timelineIdに対応するSkillTimelineSettingを返します</summary>
        /// <param name="id">SkillTimelineID</param>
        /// <returns>登録されていない場合はnull</returns>
        public SkillTimelineSetting GetOrDefault(SkillTimelineID id)
        {
            if (!this.timelineCache.ContainsKey(id))
            {
                // Same rule as the skill lookup: empty ids are looked up silently.
                if (!string.IsNullOrEmpty( id.Value ))
                {
                 UnityEngine.Debug.LogErrorFormat("{0} -> 存在しないSkillTimelineIdです。", id);
                }
                return null;
            }
            return this.timelineCache[id];
        }


        /// <summary>
        /// スキル設定を全て入れ替える
        /// </summary>
        /// <param name="settings">スキル設定データ</param>
        public void OverrideSettings(IEnumerable<SkillSetting> settings)
        {
            // ToDictionary throws ArgumentException on duplicate IDs, and it does so before either
            // dictionary has been replaced.
            this.Cache = settings.ToDictionary(k => k.ID, v => v);
            // Enumerates settings a second time. A duplicate timeline ID also throws here, after
            // the skill dictionary has already been swapped.
            this.timelineCache = settings.Select(x=>x.Timeline).ToDictionary(k => k.ID, v => v);
        }
    }
}

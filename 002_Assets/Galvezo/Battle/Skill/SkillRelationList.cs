/*
 * Maps each running skill instance to the timeline it was launched from, and resolves that
 * timeline to its setting through the skill table held by the locator.
 */
using System.Collections.Generic;
using SolteRex;
using Galvezo.Utility;

namespace Galvezo.Battle.Skill
{
    //各演出種別において、元となるスキルのタイムラインの情報を保持するクラス
    //タイムラインのIDをキーにして、演出の情報をゲットすることができる
    public class RelationList 
    {
        private Dictionary<SkillInstanceID, SkillTimelineID> relations = new Dictionary<SkillInstanceID, SkillTimelineID>();

        public RelationList()
        {
        }

        public void Add(SkillInstanceID instanceID, SkillTimelineID timelineID)
        {
            // Dictionary.Add throws if the instance is already present, so each instance can be
            // added once until it is removed.
            relations.Add(instanceID, timelineID);
        }

        public void Remove(SkillInstanceID instanceID)
        {
            relations.Remove(instanceID);
        }

        public SkillTimelineID Find(SkillInstanceID key)
        {
            // Returns null for an unknown instance instead of throwing; ToSetting relies on this
            // null to return null itself.
            return relations.ContainsKey(key) ? relations[key] : null;
        }

        public SkillTimelineSetting ToSetting(SkillInstanceID instanceID)
        {
            var timelineID = Find(instanceID);
            if (timelineID == null)
                return null;
            
            Generic.Skill.SettingHolder table = Singleton<Locator>.Instance.Skill;
            return table.GetOrDefault(timelineID);
        }
    }
}

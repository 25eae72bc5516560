// Stand-in helper, no game counterpart: reads the master-data files in Data/settings (and the stage resource lists in Data/stages) that the lobby and action stand-ins answer from.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Galvezo.Server
{
    internal static class MasterData
    {
        const string EmptyResources = "{\"ais\":{},\"enemies\":[],\"obstacles\":[],\"skills\":[],\"skits\":[]}";

        static JArray Read(string relativePath)
        {
            var file = Path.Combine(StandIns.DataPath, "settings", relativePath);
            return File.Exists(file) ? JArray.Parse(File.ReadAllText(file)) : new JArray();
        }

        /// <summary>The records of every file in Data/settings/directory (e.g. "skill_card").</summary>
        static IEnumerable<JObject> ReadAll(string directory)
        {
            var dir = Path.Combine(StandIns.DataPath, "settings", directory);
            if (!Directory.Exists(dir)) return Enumerable.Empty<JObject>();
            var files = Directory.GetFiles(dir, "*.json");
            Array.Sort(files, StringComparer.Ordinal);
            return files.SelectMany(f => JArray.Parse(File.ReadAllText(f)).OfType<JObject>()).ToList();
        }

        public static JObject[] Characters()
        {
            return Read("character/master_characters.json").OfType<JObject>().ToArray();
        }

        public static JObject CharacterStatus(string id)
        {
            return Read("character_status/master_character_statuses.json").OfType<JObject>().FirstOrDefault(x => (string)x["id"] == id) ?? new JObject();
        }

        public static JObject[] Quests()
        {
            return Read("quest/master_quests.json").OfType<JObject>().ToArray();
        }

        public static JObject[] QuestDropRewards(string questId)
        {
            return Read("quest_drop_reward/master_quest_drop_rewards.json").OfType<JObject>().Where(x => (string)x["questId"] == questId).ToArray();
        }

        public static JObject[] Missions()
        {
            return Read("mission/master_missions.json").OfType<JObject>().ToArray();
        }

        public static string[] NormalAttackSkills(string normalAttackId)
        {
            var record = Read("normal_attack/master_normal_attacks.json").OfType<JObject>().FirstOrDefault(x => (string)x["id"] == normalAttackId);
            return record != null && record["skill"] is JArray ? record["skill"].Select(x => (string)x).ToArray() : new string[0];
        }

        /// <summary>Whether the skill belongs to the character ("Skill_Gon_5010_..." for "Chr_Gon_5010").</summary>
        public static bool IsSkillOf(string skillId, string characterId)
        {
            return (skillId ?? "").StartsWith("Skill_" + characterId.Substring(characterId.IndexOf('_') + 1) + "_", StringComparison.Ordinal);
        }

        /// <summary>The first skill card of master data whose skill belongs to the character, or null.</summary>
        public static JObject SkillCardOf(string characterId)
        {
            return ReadAll("skill_card").FirstOrDefault(x => IsSkillOf((string)x["skillId"], characterId));
        }

        /// <summary>Every skill card of the master data (Data/settings/skill_card), in file-name order.</summary>
        public static JObject[] SkillCards()
        {
            return ReadAll("skill_card").ToArray();
        }

        /// <summary>The skill's record (Data/settings/skill/master_skills_&lt;id&gt;.json), or an empty object.</summary>
        public static JObject Skill(string skillId)
        {
            return Read("skill/master_skills_" + skillId + ".json").OfType<JObject>().FirstOrDefault() ?? new JObject();
        }

        /// <summary>The enchant's record (Data/settings/enchant), or null.</summary>
        public static JObject Enchant(string enchantId)
        {
            return ReadAll("enchant").FirstOrDefault(x => (string)x["id"] == enchantId);
        }

        public static string StageIdOfQuest(string questId)
        {
            var quest = Quests().FirstOrDefault(x => (string)x["id"] == questId);
            return quest != null ? (string)quest["stageId"] : null;
        }

        /// <summary>Data/stages/&lt;stageId&gt;.json as compact JSON, or an empty resource list.</summary>
        public static string StageResources(string stageId)
        {
            if (string.IsNullOrEmpty(stageId)) return EmptyResources;
            var file = Path.Combine(StandIns.DataPath, "stages", stageId + ".json");
            return File.Exists(file) ? JObject.Parse(File.ReadAllText(file)).ToString(Newtonsoft.Json.Formatting.None) : EmptyResources;
        }

        public static int Int(JObject record, string key, int fallback)
        {
            var token = record[key];
            return token != null && (token.Type == JTokenType.Integer || token.Type == JTokenType.Float) ? (int)token : fallback;
        }

        public static float Float(JObject record, string key, float fallback)
        {
            var token = record[key];
            return token != null && (token.Type == JTokenType.Integer || token.Type == JTokenType.Float) ? (float)token : fallback;
        }
    }
}

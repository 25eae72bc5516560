/*
 * Builds mission settings from a MiniJSON array of records and serves them by mission id. Each
 * record is a dictionary whose fields are read through the key constants and converted by the
 * shared Generic.Deserializer helpers. The nested achievementCondition object goes through
 * ToMissionCondition, which picks a MissionConditionSetting subclass by condition type and fills
 * it from the positional args list. SettingHolder wraps the deserializer and returns null for
 * unknown ids.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SolteRex;
using System;

using MiniJSON;

namespace Galvezo.Generic.Mission
{
    /// <summary>
    /// デシリアライザ
    /// </summary>
    public class Deserializer : IDeserializer<Dictionary<string, MissionSetting>>
    {
        // Jsonキー
        private const string id = "id";
        private const string missionType = "missionType";
        private const string preconditionMissionId = "preconditionMissionId";
        private const string startAt = "startAt";
        private const string endAt = "endAt";
        private const string rewardType = "rewardType";
        private const string rewardId = "rewardId";
        private const string rewardCount = "rewardCount";
        private const string achievementCondition = "achievementCondition";
        private const string condition = "condition";
        private const string targetNumber = "targetNumber";
        private const string args = "args";
        /// <summary>
        /// An arg equal to this marker is a wildcard and is stored as null, or as a null
        /// difficulty, instead of being converted.
        /// </summary>
        private const string anything = "なんでも";
        public Dictionary<string, MissionSetting> Deserialize(string text)
        {
            // The casts require an array at the top level and an object per record. A missing key
            // throws KeyNotFoundException from the dictionary indexer.
            IList<System.Object> records = (IList<System.Object>)Json.Deserialize(text);
            var result = new Dictionary<string, MissionSetting>(records.Count);
            Dictionary<string, System.Object> record = null;
            for (int i = 0; i < records.Count; i++)
            {
                record = (Dictionary<string, System.Object>)records[i];

                string missionId = Generic.Deserializer.ToString(record[id]);
                // Indexer assignment, so when two records share an id the last one is kept.
                result[missionId] = new MissionSetting
                {
                    id = missionId,
                    missionType = Generic.Deserializer.ToMissionType(record[missionType]),
                    preconditionMissionId = Generic.Deserializer.ToString(record[preconditionMissionId]),
                    startAt = Generic.Deserializer.ToNullableDateTime(record[startAt]),
                    endAt = Generic.Deserializer.ToNullableDateTime(record[endAt]),
                    reward = new RewardSetting
                    {
                        type = Generic.Deserializer.ToRewardType(record[rewardType]),
                        id = Generic.Deserializer.ToRewardID(record[rewardId]),
                        number = Generic.Deserializer.ToInt(record[rewardCount])
                    },
                    condition = ToMissionCondition(record[achievementCondition])
                };
            }
            return result;
        }

        /// <summary>
        /// condition解析
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public MissionConditionSetting ToMissionCondition(System.Object obj)
        {
            Dictionary<string, System.Object> condition = (Dictionary<string, System.Object>)obj;
            MissionConditionType conditionType = Generic.Deserializer.ToMissionConditionType(condition[Deserializer.condition]);
            int parameter = Generic.Deserializer.ToInt(condition[targetNumber]);
            // This cast requires args to be a list, even for types that read none of it.
            List<System.Object> parameterArr = (List<System.Object>)condition[args];
            MissionConditionSetting conditionSetting = null;

            switch (conditionType)
            {
                // クエストクリア
                case MissionConditionType.QuestClear:
                    conditionSetting = new ConditionQuestClear
                    {
                        questId = Generic.Deserializer.ToString(parameterArr[0]) == anything ? null : Generic.Deserializer.ToQuestId(parameterArr[0]),
                        questDifficulty = Generic.Deserializer.ToString(parameterArr[1]) == anything ? default(QuestDifficulty?) : Generic.Deserializer.ToDifficulty(parameterArr[1]),
                        characterId = Generic.Deserializer.ToString(parameterArr[2]) == anything ? null : Generic.Deserializer.ToString(parameterArr[2])
                    };
                    break;

                // 育成系の基本
                case MissionConditionType.ReachingCharacterLevel:
                case MissionConditionType.ReachingCharacterMarginalBreak:
                case MissionConditionType.ReachingCharacterAwakenLevel:
                case MissionConditionType.ReachingSkillCardLevel:
                    conditionSetting = new ConditionWithString
                    {
                        parameter = Generic.Deserializer.ToString(parameterArr[0]) == anything ? null : Generic.Deserializer.ToString(parameterArr[0])
                    };
                    break;

                // パラメータなし
                case MissionConditionType.MultiPlay:
                case MissionConditionType.UsingKanban:
                case MissionConditionType.NewLogin:
                case MissionConditionType.TotalLogin:
                case MissionConditionType.ChallengeMasteryLevelUp:
                case MissionConditionType.JoinGuild:
                case MissionConditionType.EditSelfIntroduction:
                case MissionConditionType.JoinGroup:
                case MissionConditionType.SettingTakeOver:
                    // These types carry no extra data, so the base class is used.
                    conditionSetting = new MissionConditionSetting();
                    break;

                // その他
                case MissionConditionType.AchieveMission:
                    conditionSetting = new ConditionAchieveMission
                    {
                        missionIdList = ((List<System.Object>)(parameterArr[0])).Select(x => Generic.Deserializer.ToString(x)).ToList()
                    };
                    break;
            }

            // Only the types listed in the switch produce a setting. For any other type
            // conditionSetting is still null here, and this assignment throws
            // NullReferenceException.
            conditionSetting.conditionType = conditionType;
            conditionSetting.endPointOfProgress = parameter;

            return conditionSetting;

        }


    }

    /// <summary>
    /// ミッション設定を保持するクラス
    /// </summary>
    public class SettingHolder : AbstractKeyValueSettingHolder<string, MissionSetting>
    {

        public SettingHolder(string key) : base(key, new Deserializer())
        {
        }

        /// <summary>
        /// Returns null for an unknown id and logs an error unless the id is null or empty.
        /// </summary>
        public MissionSetting GetOrDefault(string missionId)
        {
            if (!Cache.ContainsKey(missionId))
            {
                if (!string.IsNullOrEmpty(missionId))
                {
                    Debug.LogErrorFormat("{0} -> 存在しないMissionIdです。", missionId);
                }
                return null;
            }
            return Cache[missionId];
        }
    }
}

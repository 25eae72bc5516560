/*
 * Data classes for a mission: its schedule, reward and completion condition.
 * MissionConditionSetting is used directly for conditions without parameters and is subclassed for
 * those that carry some. conditionType tells which shape applies.
 */
using System;
using System.Collections.Generic;
using SolteRex;

namespace Galvezo
{
    /// <summary>
    /// ミッション設定
    /// </summary>
    public class MissionSetting
    {
        public string id;
        public MissionType missionType;
        public string preconditionMissionId;
        public DateTime? startAt;
        public DateTime? endAt;
        public RewardSetting reward; //見栄え上は複数対応してもよいが、データ上は未対応なので1個固定
        public MissionConditionSetting condition;
    }

    /// <summary>
    /// クリア条件設定
    /// </summary>
    public class MissionConditionSetting
    {
        public MissionConditionType conditionType;
        /// <summary>
        /// Filled from the record's targetNumber.
        /// </summary>
        public int endPointOfProgress;
    }

    /// <summary>
    /// クエストクリア
    /// </summary>
    public class ConditionQuestClear : MissionConditionSetting
    {
        /// <summary>
        /// Null, like questDifficulty and characterId below, when the record used the wildcard
        /// marker, meaning any value matches.
        /// </summary>
        public QuestID questId;
        public QuestDifficulty? questDifficulty;
        public string characterId;
    }

    /// <summary>
    /// 育成系の基本パラメータ(string)
    /// </summary>
    public class ConditionWithString : MissionConditionSetting
    {
        public string parameter;
    }

    /// <summary>
    /// その他:ミッション達成
    /// </summary>
    public class ConditionAchieveMission : MissionConditionSetting
    {
        public List<string> missionIdList;
    }
}

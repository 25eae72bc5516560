/*
 * Reads back the quest selection that LoadActionScene stores in SceneShared, filling the quest ID,
 * optional stage instance ID and private flag in one Fetch call.
 */
using UnityEngine;
using Galvezo.Utility;
using SolteRex;

namespace Galvezo.Scene
{
    public struct QuestKey
    {
        QuestID questId;
        int? stageInstanceId;
        bool privateQuest;

        public QuestID QuestId => questId;
        public int? StageInstanceId => stageInstanceId;
        public bool PrivateQuest => privateQuest;

        /// <summary>
        /// Returns true when the quest ID was found, and with strictly set it also requires a
        /// stored stage instance ID. The private flag never affects the result.
        /// </summary>
        public bool Fetch(bool strictly = false)
        {
            var isQuestIdExisted = SceneShared.Instance.TryGetValue(SceneSharedKey.SelectingQuestID, out questId);
            var isStageInstQuestIdExisted = SceneShared.Instance.TryGetValue(SceneSharedKey.SelectingStageInstanceID, out stageInstanceId);
            SceneShared.Instance.TryGetValue(SceneSharedKey.PrivateQuest, out privateQuest);
            return strictly ? isQuestIdExisted && isStageInstQuestIdExisted : isQuestIdExisted;
        }
    }
}

/*
 * Collects the featured drop rewards of each quest from a JSON array of drop records. Non-featured
 * rows are skipped, and the rest are grouped by QuestID in input order through a temporary list
 * per quest. Each list becomes an array at the end, and a quest with no featured rows gets no
 * entry.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using SolteRex;

namespace Galvezo.Generic.Quest
{
    public class DropPickupRewardDeserialzier : IDeserializer<Dictionary<QuestID, RewardSetting[]>>
    {
        [Serializable]
        private struct Drop
        {
            public string questId;
            public string rewardType;
            public string rewardId;
            public int rewardCount;
            public bool featured;
        }

        public Dictionary<QuestID, RewardSetting[]> Deserialize(string text)
        {
            var keyValues = JsonHelper.FromJson<Drop>(text);
            var temporary = new Dictionary<QuestID, List<RewardSetting>>();

            for (int i = 0; i < keyValues.Length; ++i)
            {
                if (!keyValues[i].featured)
                {
                    continue;
                }
                var questId = new QuestID(keyValues[i].questId);
                if (!temporary.ContainsKey(questId))
                {
                    temporary.Add(questId, new List<RewardSetting>());
                }
                temporary[questId].Add(new RewardSetting()
                {
                    type = Deserializer.ToRewardType(keyValues[i].rewardType),
                    id = new RewardID(keyValues[i].rewardId),
                    number = keyValues[i].rewardCount
                });
            }
            return temporary.ToDictionary(k => k.Key, v => v.Value.ToArray());
        }
    }
}

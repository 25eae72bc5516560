/*
 * Wraps the saved LastPlayedQuests data and keeps one entry per chapter id by overwriting an
 * existing entry rather than adding another. Each entry carries the quest id, a timestamp and the
 * clear count captured at update time. Callers load the data, update it, then save Data back. The
 * getters return the newest entry by dateTime, either overall or within chosen chapters, or the
 * entry for one chapter.
 */
namespace Galvezo.UI.QuestSelect
{
    using System.Linq;
    using Galvezo.Models.Player;
    using SolteRex;

    /// <summary>
    /// クエストチャプター選択の最後にプレイしたクエスト保持
    /// </summary>
    class LastPlayedIdHolder
    {
        public LastPlayedIdHolder(LastPlayedQuests data)
        {
            this.Data = data;
        }

        public LastPlayedQuests Data { get; private set; }

        /// <summary>
        /// 最後にプレイしたクエストを更新する
        /// </summary>
        public void UpdateLastPlayQuestId(QuestChapterID chapterId, QuestID questId, long dateTime)
        {
            // Read before the run is played, so the stored count is the one as of departure.
            int clearCount = Player.Instance.QuestProgress.GetClearCount(questId);

            if (Data.quests.Any(x => x.chapterId == chapterId.Value))
            {
                var index = Data.quests.FindIndex(x => x.chapterId == chapterId.Value);
                var lastPlayQuest = Data.quests[index];
                lastPlayQuest.chapterId = chapterId.Value;
                lastPlayQuest.questId = questId.Value;
                lastPlayQuest.dateTime = dateTime;
                lastPlayQuest.beforeClearCount = clearCount;
                // The modified copy is written back into the list, so the update holds even if the
                // element type is a value type.
                Data.quests[index] = lastPlayQuest;
            }
            else
            {
                Data.quests.Add(new LastPlayedQuest
                {
                    chapterId = chapterId.Value,
                    questId = questId.Value,
                    dateTime = dateTime,
                    beforeClearCount = clearCount
                });
            }
        }

        /// <summary>
        /// 最後にプレイしたクエストを取得
        /// </summary>
        public LastPlayedQuest GetLastPlayedQuest() {
            // OrderBy is stable, so among entries with equal dateTime the one later in the list
            // wins; an empty list yields the default value.
            return Data.quests.OrderBy(x => x.dateTime).LastOrDefault();
        }


        /// <summary>
        /// 指定したクエストチャプターで最後にプレイしたクエストを取得
        /// </summary>
        public LastPlayedQuest GetLastPlayedQuest(QuestChapterID chapterId) {
            // Returns the default value when the chapter has no entry.
            return Data.quests.FirstOrDefault(x => x.chapterId == chapterId.Value);
        }

        /// <summary>
        /// クエストチャプター一覧から最後にプレイしたクエストを取得する
        /// </summary>
        public LastPlayedQuest GetLastPlayedQuest(System.Collections.Generic.IEnumerable<QuestChapterID> ids)
        {
            var list = Data.quests.Where(x => ids.Any(y => x.chapterId == y.Value));

            if (!list.Any())
            {
                return default(LastPlayedQuest);
            }

            // Newest by dateTime among the matching chapters: of entries stamped 100 and 250, the
            // one at 250 is returned.
            var lastPlayedQuest = list.OrderBy(x => x.dateTime).LastOrDefault();
            // An entry whose chapter id is null or empty is reported as no result.
            if (string.IsNullOrEmpty(lastPlayedQuest.chapterId))
            {
                return default(LastPlayedQuest);
            }
            else
            {
                return lastPlayedQuest;
            }
        }
    }
}

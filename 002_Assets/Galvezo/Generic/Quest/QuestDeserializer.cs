/*
 * Turns quest master JSON text into keyed lookup tables and exposes them through setting holders.
 * Each deserializer parses an array of flat rows with JsonHelper.FromJson and then groups the
 * rows. Quest rows are grouped by chapter into QuestChapterSetting objects that hold their quests.
 * Schedule rows are grouped into per-chapter arrays, and iteration rewards into per-quest arrays
 * sorted by iteration count. Each holder passes its key and deserializer to
 * AbstractKeyValueSettingHolder and answers queries from the inherited Cache. SettingHolderBundle
 * forwards calls to four holders and combines the schedule data with TimeSynchronizer to decide
 * whether a chapter can be played now.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Utility;
using SolteRex;
using UnityEngine;

namespace Galvezo.Generic.Quest
{

    /// <summary>
    /// Produces a chapter-keyed dictionary in which each chapter owns a dictionary of its quests.
    /// </summary>
    public class MasterDeserializer : IDeserializer<Dictionary<QuestChapterID, QuestChapterSetting>>
    {

        /// <summary>
        /// Suffix checked on each quest id. Any quest whose id ends with this text, for example
        /// "Q9_COMING_SOON", marks its whole chapter as ComingSoon.
        /// </summary>
        static readonly string ComingSoonText = "COMING_SOON";

        /// <summary>
        /// One flat row of the quest file. Every row repeats its chapter's fields next to one
        /// quest's fields, but only the first row seen for a chapter supplies the chapter values.
        /// </summary>
        [Serializable]
        struct Quest
        {
            public string category;
            public string episode;
            public string chapterId;
            public int chapterNumber;
            public string chapterBanner;
            public string releasedConditionChapterId;

            public int questNumber;
            public string questType; //NORMAL, QUEST, BOSS
            public string difficulty;
            public string id;
            public string skitId;
            public string stageId;
            public int limitedNumberOfMembers;
            public long recommendedFightingPower;
            public string featuredEnemyIcon;
            public string featuredEnemyJankenAttribute;
            public int gold;
            public int characterExperiencePoint;
            public string resultMessageId;
            public string backgroundImage;
            public string invitationSignboardBaseImage;
            public string initialBgm;
            public string changedBgm1;
            public string changedBgm2;
            public string environmentalSound;
        }

        /// <summary>
        /// Worked example: rows (C1,Q1), (C1,Q2), (C2,Q3) give two chapters, where C1 holds Q1 and
        /// Q2. If a quest id appears twice in one chapter, the later row replaces the earlier one.
        /// </summary>
        public Dictionary<QuestChapterID, QuestChapterSetting> Deserialize(string text)
        {
            var quests = JsonHelper.FromJson<Quest>(text);
            var settings = new Dictionary<QuestChapterID, QuestChapterSetting>();
            for(var i = 0; i < quests.Length; ++i)
            {
                var chapter = new QuestChapterID(quests[i].chapterId);
                // Only the first row of a chapter creates its setting. Chapter fields on later
                // rows for the same chapter are ignored, even if they differ.
                if (!settings.ContainsKey(chapter))
                {
                    settings[chapter] = new QuestChapterSetting()
                    {
                        category = Deserializer.ToQuestCategory(quests[i].category),
                        episodeId = new QuestEpisodeID(quests[i].episode),
                        chapterId = chapter,
                        chapterNumber = quests[i].chapterNumber,
                        chapterBanner = new IconID(quests[i].chapterBanner),
                        releasedConditionChapterId = new QuestChapterID(quests[i].releasedConditionChapterId),
                        difficulty = Deserializer.ToDifficulty(quests[i].difficulty),
                        quests = new Dictionary<QuestID, QuestMasterSetting>()
                    };
                }

                var key = new QuestID(quests[i].id);
                // Category, difficulty, chapter id and chapter number are copied from the chapter
                // setting, not from the row. This keeps every quest consistent with the chapter's
                // first row.
                settings[chapter].quests[key] = new QuestMasterSetting()
                {
                    category = settings[chapter].category,
                    difficulty = settings[chapter].difficulty,
                    chapterId = settings[chapter].chapterId,
                    chapterNumber = settings[chapter].chapterNumber,

                    questId = new QuestID(quests[i].id),
                    questNumber = quests[i].questNumber,
                    type = Deserializer.ToQuestType(quests[i].questType),
                    skitId = new SkitID(quests[i].skitId),
                    stage = quests[i].stageId,
                    limitedNumberOfMembers = quests[i].limitedNumberOfMembers,
                    recommendedFightingPower = quests[i].recommendedFightingPower,
                    gold = quests[i].gold,
                    characterExperiencePoint = quests[i].characterExperiencePoint,
                    featuredEnemyIcon = new IconID(quests[i].featuredEnemyIcon),
                    featuredEnemyJankenAttribute = Deserializer.ToJanken(quests[i].featuredEnemyJankenAttribute),
                    resultMessageId = new MessageId(quests[i].resultMessageId),
                    backgroundImage = new IconID(quests[i].backgroundImage),
                    invitationSignboardBaseImage = new IconID(quests[i].invitationSignboardBaseImage),
                    initialBgm = quests[i].initialBgm,
                    changedBgm1 = quests[i].changedBgm1,
                    changedBgm2 = quests[i].changedBgm2,
                    environmentalSound = quests[i].environmentalSound
                };
                // The |= makes the flag stick once any quest id matches. Row order therefore does
                // not matter, and later non-matching rows cannot clear the flag.
                settings[chapter].ComingSoon |= quests[i].id.EndsWith(ComingSoonText);
            }

            return settings;
        }
    }

    /// <summary>
    /// Cache here is keyed by chapter id, so a lookup by quest id has to search inside every
    /// chapter.
    /// </summary>
    public class MasterSettingHolder : AbstractKeyValueSettingHolder<QuestChapterID, QuestChapterSetting>
    {

        public MasterSettingHolder(string key) : base(key, new MasterDeserializer())
        {
        }

        public QuestID[] GetAllQuestId()
        {
            // Distinct collapses a quest id that appears under more than one chapter into a single
            // entry.
            return Cache.Values.SelectMany(x => x.quests.Keys).Distinct().ToArray();
        }

        /// <summary>
        /// The result is a lazy LINQ query: filtering and sorting run when the caller enumerates
        /// it. The memory order list, however, is read at call time.
        /// </summary>
        public IEnumerable<QuestChapterSetting> GetSettings(QuestCategory category)
        {
            var result = Cache.Values.Where(x => x.category == category);
            if (category == QuestCategory.MEMORY)
            {
                // MEMORY chapters are sorted by the position of their episode id in the general
                // settings list, so that list controls how they are displayed.
                var order = Singleton<Locator>.Instance.General.MemoryQuestEpisodeOrder;
                result = result.OrderBy(x => order.IndexOf(x.episodeId));
            }
            else
            {
                // All other categories are sorted by ascending chapterNumber. OrderBy is stable,
                // so chapters with the same number keep their Cache order.
                result = result.OrderBy(x => x.chapterNumber);
            }
            return result;
        }

        /// <summary>
        /// Returns the chapters whose unlock condition names the given chapter. If none match, the
        /// sequence is empty.
        /// </summary>
        public IEnumerable<QuestChapterID> GetReleasedChapters(QuestChapterID chapterId)
        {
            return Cache.Values.Where(x => x.releasedConditionChapterId == chapterId).Select(x => x.chapterId);
        }

        /// <summary>
        /// Returns null when the chapter is unknown. The error is logged only when the id value is
        /// non-empty, so a lookup with an empty id fails without logging.
        /// </summary>
        public QuestChapterSetting GetOrDefault(QuestChapterID chapterId)
        {
            if (!Cache.ContainsKey(chapterId))
            {
                if (!string.IsNullOrEmpty(chapterId.Value))
                {
                    Debug.LogErrorFormat("{0} -> 存在しないChapterIdです。", chapterId);
                }
                return null;
            }
            return Cache[chapterId];
        }

        /// <summary>
        /// Scans every chapter, first to test for the quest and then to fetch it. If a quest id is
        /// under several chapters, the first chapter in Cache order wins. Returns null with the
        /// same logging rule as the chapter lookup.
        /// </summary>
        public QuestMasterSetting GetOrDefault(QuestID id)
        {
            if (!Cache.Values.Any(x => x.quests.ContainsKey(id)))
            {
                if (!string.IsNullOrEmpty(id.Value))
                {
                    Debug.LogErrorFormat("{0} -> 存在しないQuestIdです。", id);
                }
                return null;
            }
            return Cache.Values.First(x => x.quests.ContainsKey(id)).quests[id];
        }

    }

    /// <summary>
    /// Keeps every schedule row of a chapter, in file order, because one chapter may have several
    /// time windows.
    /// </summary>
    public class ScheduleDeserializer : IDeserializer<Dictionary<QuestChapterID, QuestScheduleSetting[]>>
    {

        [Serializable]
        struct Schedule
        {
            public string chapterId;
            public string startAt;
            public string endAt;
            public string day;
            public string startTimeAt;
            public string endTimeAt;
        }

        public Dictionary<QuestChapterID, QuestScheduleSetting[]> Deserialize(string text)
        {
            var schedules = JsonHelper.FromJson<Schedule>(text);
            var dict = new Dictionary<QuestChapterID, List<QuestScheduleSetting>>();
            for (int i = 0; i < schedules.Length; i++)
            {
                var chapter = new QuestChapterID(schedules[i].chapterId);
                if (!dict.ContainsKey(chapter))
                {
                    dict.Add(chapter, new List<QuestScheduleSetting>());
                }
                dict[chapter].Add(new QuestScheduleSetting()
                {
                    chapterId = chapter,
                    startAt = ToStartAt(schedules[i].startAt),
                    endAt = ToEndAt(schedules[i].endAt),
                    dayOfWeek = Deserializer.ToDayOfWeek(schedules[i].day),
                    nullableStartTimeAt = Deserializer.ToNullableTimeSpan(schedules[i].startTimeAt),
                    nullableEndTimeAt = Deserializer.ToNullableTimeSpan(schedules[i].endTimeAt)
                });
            }
            // Each chapter's list becomes an array, so the holder's Cache stores fixed arrays.
            return dict.ToDictionary(k => k.Key, v => v.Value.ToArray());
        }

        /// <summary>
        /// When the conversion yields no date, the start becomes DateTime.MinValue, which leaves
        /// the window open toward the past.
        /// </summary>
        DateTime ToStartAt(object obj)
        {
            var dt = Deserializer.ToNullableDateTime(obj);
            return dt.HasValue ? dt.Value : DateTime.MinValue;
        }

        /// <summary>
        /// A missing end becomes DateTime.MaxValue, which leaves the window open toward the future.
        /// </summary>
        DateTime ToEndAt(object obj)
        {
            var dt = Deserializer.ToNullableDateTime(obj);
            return dt.HasValue ? dt.Value : DateTime.MaxValue;
        }

    }

    public class ScheduleSettingHolder : AbstractKeyValueSettingHolder<QuestChapterID, QuestScheduleSetting[]>
    {

        public ScheduleSettingHolder(string key) : base(key, new ScheduleDeserializer())
        {

        }

        /// <summary>
        /// An unknown chapter gives an empty sequence rather than null. CanPlayChapterOnSchedule
        /// reads an empty result as "no restriction".
        /// </summary>
        public IEnumerable<QuestScheduleSetting> Get(QuestChapterID id)
        {
            if (!Cache.ContainsKey(id))
            {
                return Enumerable.Empty<QuestScheduleSetting>();
            }
            return Cache[id];
        }

    }

    public class DropPickupRewardSettingHolder : AbstractKeyValueSettingHolder<QuestID, RewardSetting[]>
    {

        public DropPickupRewardSettingHolder(string key) : base(key, new DropPickupRewardDeserialzier())
        {

        }

        /// <summary>
        /// An unknown quest gives a new empty array instead of null, so callers can loop over the
        /// result without a null check.
        /// </summary>
        public RewardSetting[] Get(QuestID questId)
        {
            if (!Cache.ContainsKey(questId))
            {
                return Enumerable.Empty<RewardSetting>().ToArray();
            }
            return Cache[questId];
        }

    }

    /// <summary>
    /// Groups rewards per quest and orders them by iterationCount using a SortedList.
    /// </summary>
    public class IterationRewardDeserializer : IDeserializer<Dictionary<QuestID, QuestIterationRewardSetting[]>>
    {

        [Serializable]
        struct Reward
        {
            public string questId;
            public int iterationCount;
            public string rewardType;
            public string rewardId;
            public int rewardCount;
        }

        public Dictionary<QuestID, QuestIterationRewardSetting[]> Deserialize(string text)
        {
            var rewards = JsonHelper.FromJson<Reward>(text);
            var dictionary = new Dictionary<QuestID, SortedList<int, QuestIterationRewardSetting>>();
            for(int i = 0; i < rewards.Length; i++)
            {
                var id = new QuestID(rewards[i].questId);
                if (!dictionary.ContainsKey(id))
                {
                    dictionary.Add(id, new SortedList<int, QuestIterationRewardSetting>());
                }
                // SortedList.Add throws ArgumentException when two rows share both quest id and
                // iteration count, so the whole parse fails on such a duplicate.
                dictionary[id].Add(rewards[i].iterationCount, new QuestIterationRewardSetting()
                {
                    questId = id,
                    iterationCount = rewards[i].iterationCount,
                    reward = new RewardSetting()
                    {
                        type = Deserializer.ToRewardType(rewards[i].rewardType),
                        id = new RewardID(rewards[i].rewardId),
                        number = rewards[i].rewardCount
                    }
                });
            }
            // SortedList values come out in ascending key order. For example, counts 10, 1, 5
            // produce rewards in the order 1, 5, 10.
            return dictionary.ToDictionary(k => k.Key, v => v.Value.Values.ToArray());
        }

    }

    public class IterationRewardSettingHolder : AbstractKeyValueSettingHolder<QuestID, QuestIterationRewardSetting[]>
    {

        public IterationRewardSettingHolder(string key) : base(key, new IterationRewardDeserializer())
        {

        }

        /// <summary>
        /// Like the drop reward getter, this returns an empty array for a quest with no rewards.
        /// </summary>
        public QuestIterationRewardSetting[] Get(QuestID questId)
        {
            if (!Cache.ContainsKey(questId))
            {
                return Enumerable.Empty<QuestIterationRewardSetting>().ToArray();
            }
            return Cache[questId];
        }

    }

    /// <summary>
    /// Single entry point over the four quest holders, which the caller creates and passes in.
    /// Clear resets all four holders together.
    /// </summary>
    public class SettingHolderBundle
    {

        MasterSettingHolder master;
        ScheduleSettingHolder schedule;
        DropPickupRewardSettingHolder dropReward;
        IterationRewardSettingHolder iterationReward;

        public SettingHolderBundle(
           MasterSettingHolder master,
           ScheduleSettingHolder schedule,
           DropPickupRewardSettingHolder dropReward,
           IterationRewardSettingHolder iterationReward
        )
        {
            this.master = master;
            this.schedule = schedule;
            this.dropReward = dropReward;
            this.iterationReward = iterationReward;
        }

        public void Clear()
        {
            master.Clear();
            schedule.Clear();
            dropReward.Clear();
            iterationReward.Clear();
        }

        public QuestID[] GetAllQuestId()
        {
            return master.GetAllQuestId();
        }

        public IEnumerable<QuestChapterSetting> GetSettings(QuestCategory category)
        {
            return master.GetSettings(category);
        }

        public IEnumerable<QuestChapterID> GetReleasedChapters(QuestChapterID chapterId)
        {
            return master.GetReleasedChapters(chapterId);
        }

        public QuestChapterSetting GetOrDefault(QuestChapterID chapterId)
        {
            return master.GetOrDefault(chapterId);
        }

        public QuestMasterSetting GetOrDefault(QuestID id)
        {
            return master.GetOrDefault(id);
        }

        public QuestIterationRewardSetting[] GetIterationRewards(QuestID questId)
        {
            return iterationReward.Get(questId);
        }

        public RewardSetting[] GetDropPickupRewards(QuestID questId)
        {
            return dropReward.Get(questId);
        }

        public IEnumerable<QuestScheduleSetting> GetOrDefaultQuestSchedule(QuestChapterID id)
        {
            return schedule.Get(id);
        }


        /// <summary>
        /// A chapter with no schedule rows is always playable. Otherwise at least one row must
        /// match both the current time of day and the weekday. For example, a Saturday 10:00–12:00
        /// row matches Saturday at 11:00 but not at 12:00.
        /// </summary>
        public bool CanPlayChapterOnSchedule(QuestChapterID id)
        {
            var schedules = GetOrDefaultQuestSchedule(id);
            if (!schedules.Any())
            {
                return true;
            }

            // Now is read once, so both checks inside the lambda test the same instant.
            var date = TimeSynchronizer.Now;
            return schedules.Any(x => x.IsInSeasonTime(date) && x.IsInSeasonDayOfWeek(date.DayOfWeek));
        }

    }

}

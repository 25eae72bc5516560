/*
 * Plain data classes filled by the quest deserializers, plus helpers that check a schedule window
 * against the synchronized clock. QuestChapterSetting owns its quests keyed by id.
 * QuestScheduleSetting turns its nullable times and weekday into open defaults: a missing time
 * means the whole day, and a missing weekday means any day.
 */
using System;
using SolteRex;
using System.Collections.Generic;
using Galvezo.Generic;
using Galvezo.Generic.Quest;
using Galvezo.Utility;

namespace Galvezo
{
    public class QuestChapterSetting
    {
        public QuestCategory category;
        public QuestEpisodeID episodeId;
        public QuestChapterID chapterId;
        public int chapterNumber;
        public QuestDifficulty difficulty;
        public IconID chapterBanner;
        public QuestChapterID releasedConditionChapterId;
        public Dictionary<QuestID, QuestMasterSetting> quests;
        /// <summary>
        /// Set by MasterDeserializer when any quest id in the chapter has the coming-soon suffix.
        /// </summary>
        public bool ComingSoon = false;
    }

    public class QuestMasterSetting
    {
        public QuestCategory category;
        public QuestDifficulty difficulty;
        public QuestChapterID chapterId;
        public int chapterNumber;

        public QuestID questId;
        public int questNumber;
        public QuestType type;
        public SkitID skitId;
        public string stage;
        public int limitedNumberOfMembers;
        public long recommendedFightingPower;
        public IconID featuredEnemyIcon;
        public JankenAttribute featuredEnemyJankenAttribute;
        public int gold;
        public int characterExperiencePoint;
        public MessageId resultMessageId;
        public IconID backgroundImage;
        public IconID invitationSignboardBaseImage;
        public string initialBgm;
        public string changedBgm1;
        public string changedBgm2;
        public string environmentalSound;

        /// <summary>
        /// Always returns exactly four entries in this fixed order. Unset fields are still included
        /// as they are.
        /// </summary>
        public IEnumerable<string> GetBgmNames()
        {
            return new string[] {
                initialBgm,
                changedBgm1,
                changedBgm2,
                environmentalSound
            };
        }
    }

    public class QuestIterationRewardSetting
    {
        public QuestID       questId;
        public int           iterationCount;
        public bool          featured;
        public RewardSetting reward;
    }

    public class QuestScheduleSetting
    {

        public QuestChapterID chapterId;
        public DateTime startAt;
        public DateTime endAt;
        public DayOfWeek? dayOfWeek;
        public TimeSpan? nullableStartTimeAt;
        public TimeSpan? nullableEndTimeAt;

        /// <summary>
        /// A missing start time means midnight.
        /// </summary>
        public TimeSpan startTimeAt
        {
            get { return nullableStartTimeAt.HasValue ? nullableStartTimeAt.Value : TimeSpan.Zero; }
        }

        /// <summary>
        /// A missing end time means 24 hours, which is the next midnight, so the default window
        /// covers the whole day.
        /// </summary>
        public TimeSpan endTimeAt
        {
            get { return nullableEndTimeAt.HasValue ? nullableEndTimeAt.Value : TimeSpan.FromHours(24); }
        }

        public bool IsInSeasonDate(DateTime date)
        {
            // Half-open check: the window includes startAt and excludes endAt.
            return startAt <= date && date < endAt;
        }

        public bool IsInSeasonDayOfWeek(DayOfWeek dayOfWeek)
        {
            // A schedule with no weekday matches every day.
            return this.dayOfWeek.HasValue ? this.dayOfWeek.Value == dayOfWeek : true;
        }

        public bool IsInSeasonTime(DateTime date)
        {
            var dt = TimeSynchronizer.Today;
            // Both bounds are offsets from today's midnight. With the 24-hour default end, any
            // time today is inside the window.
            return (dt + startTimeAt <= date) && (date < dt + endTimeAt);
        }

        public DateTime ToNearlyDate()
        {
            var now = TimeSynchronizer.Today;
            if (dayOfWeek.HasValue)
            {
                // Worked example: if today is Wednesday (3) and the target is Monday (1),
                // (6-3+1)%7+1 = 5 days later gives Monday. If the target is Thursday (4),
                // (6-3+4)%7+1 = 1 day. When today is already the target day, today is returned.
                return now.DayOfWeek == dayOfWeek.Value ? now : now.AddDays((6 - (int)now.DayOfWeek + (int)dayOfWeek.Value) % 7 + 1);
            }

            return now;
        }

    }

    public class RewardSetting
    {
        public RewardType type;
        public RewardID id;
        public int number;
    }

}

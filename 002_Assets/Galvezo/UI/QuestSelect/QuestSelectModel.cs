/*
 * Builds view data for the quest selection screens. It combines quest master settings from
 * Locator.Instance.Quest, the player's progress from Player.Instance.QuestProgress, and the
 * last-played record. The public Get methods cover categories, episodes, chapters per difficulty,
 * event chapters and the quests of one chapter. Each returns a struct with its items, a selection
 * index aimed at the last-played entry, and a background color. Clear flags come from CalcStatus,
 * and MakeChapterItem adds schedule and coming-soon rules. Most item lists are deferred LINQ
 * Select queries, so they read progress and time each time they are enumerated, not when the
 * method returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Models;
using Galvezo.Models.Player;
using Galvezo.Network.Rpc;
using Galvezo.Utility;
using global::SolteRex;
using UnityEngine;

namespace Galvezo.UI.QuestSelect
{
    using Player = Galvezo.Models.Player.Player;
    /// <summary>
    /// ステージ選択画面のModel
    /// </summary>
    class QuestSelectModel
    {

        /// <summary>
        /// ゲーム内で使われているクエストのカテゴリ。
        /// 実装上private readonlyにしているが変更可能です
        /// </summary>
        static readonly QuestCategory[] NormalCategories = new QuestCategory[] {
            QuestCategory.Story,
            QuestCategory.Memory,
            QuestCategory.Event
        };

        /// <summary>
        /// This array sets the keys of the dictionary in GetChapterInformation. Chapters of any
        /// other difficulty are left out of that result.
        /// </summary>
        static readonly QuestDifficulty[] Difficulties = new QuestDifficulty[]
        {
            QuestDifficulty.Normal,
            QuestDifficulty.Hard
        };

        /// <summary>
        /// Serializable lets Unity store the two colors in a serialized field, from which they can
        /// reach the constructor.
        /// </summary>
        [Serializable]
        public struct BackgroundColor
        {
            public Color normalColor;
            public Color hardColor;
        }

        /// <summary>
        /// Set by CalcStatus and adjusted for chapters by MakeChapterItem. comingSoon is set only
        /// in MakeChapterItem's coming-soon branch.
        /// </summary>
        public struct ClearStatus
        {
            public bool isRelease;
            public bool isNew;
            public bool isClear;
            public bool isComplete;
            public bool comingSoon;
        }

        public struct CategoryItem
        {
            public QuestCategory category;
            public ClearStatus clearStatus;
        }

        public struct EpisodeInfomation
        {
            /// <summary>
            /// Holds the raw chapterNumber of the last played chapter, or 0.
            /// </summary>
            public int selectIndex;
            public IEnumerable<EpisodeItem> items;
            public Color backgroundColor;
        }

        public struct EpisodeItem
        {
            public QuestEpisodeID id;
            public ClearStatus clearStatus;
        }

        public struct ChapterInformation
        {
            public int selectIndex;
            /// <summary>
            /// One lazy sequence per entry in Difficulties, each holding the chapters of that
            /// difficulty.
            /// </summary>
            public Dictionary<QuestDifficulty, IEnumerable<ChapterItem>> items;
            public Color backgroundColor;
        }

        /// <summary>
        /// イベントの章の情報
        /// </summary>
        public struct EventChapterInformation
        {
            public int selectIndex;
            public IEnumerable<ChapterItem> items;
            public Color backgroundColor;
        }

        public struct ChapterItem
        {
            public int number;
            public IconID banner;
            public QuestChapterID id;
            public ClearStatus clearStatus;
            /// <summary>
            /// Stays DateTime.MinValue unless a schedule was applied in MakeChapterItem.
            /// </summary>
            public DateTime endTime;
        }

        public struct QuestInformation
        {
            public QuestCategory category;
            public int selectIndex;
            public IEnumerable<QuestItem> items;
            public Color backgroundColor;
        }

        public struct QuestItem
        {
            public QuestChapterID chapterId;
            public QuestType type;
            public int number;
            public string name;
            public QuestID questId;
            public SkitID skitId;
            public long recommendedCombatPower;
            public IconID featureEnemyIconId;
            public JankenAttribute featureEnemyJanken;
            public RewardSetting[] dropRewards;
            public QuestIterationRewardSetting[] iterationRewards;
            public IconID backgroundImage;
            /// <summary>
            /// True only when the player has a progress record for the quest.
            /// </summary>
            public bool release;
            public int playCount;
            public int clearCount;
            public bool isComplete;
        }

        /// <summary>
        /// GetQuestInformation indexes this by chapter category, so it holds an entry only for
        /// Story, Memory and Event, the three categories given to the constructor.
        /// </summary>
        Dictionary<QuestCategory, BackgroundColor> categoryToColors;
        LastPlayedIdHolder lastPlayedData;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="lastPlayedData"></param>
        /// <param name="storyColor"></param>
        /// <param name="memoryColor"></param>
        /// <param name="eventColor"></param>
        public QuestSelectModel(LastPlayedIdHolder lastPlayedData, BackgroundColor storyColor, BackgroundColor memoryColor, BackgroundColor eventColor)
        {
            this.lastPlayedData = lastPlayedData;
            categoryToColors = new Dictionary<QuestCategory, BackgroundColor> {
                { QuestCategory.Story, storyColor },
                { QuestCategory.Memory, memoryColor },
                { QuestCategory.Event, eventColor },
            };
        }

        /// <summary>
        /// クリア状況を計算する
        /// </summary>
        /// <param name="quests"></param>
        /// <returns></returns>
        ClearStatus CalcStatus(IEnumerable<QuestMasterSetting> quests)
        {
            // Combines the flags over the whole group. isNew needs any quest to be new, isRelease
            // needs any quest to be released, and isClear needs every quest cleared at least once.
            // For an empty group, All returns true, so isClear and isComplete are true while isNew
            // and isRelease are false.
            var progress = Player.Instance.QuestProgress;
            var status = new ClearStatus
            {
                isNew = quests.Any(x => progress.IsNew(x.questId)),
                isClear = quests.All(x => progress.GetClearCount(x.questId) > 0),
                isRelease = quests.Any(x => progress.IsRelease(x.chapterId, x.questId)),
            };
            // isComplete is true only when every quest is complete. With rewards, a quest is
            // complete once its clear count reaches the last reward's threshold; for example,
            // threshold 10 needs 10 clears, and 9 fails. A quest with no rewards needs one clear.
            // The group-wide isRelease check makes any non-empty, wholly unreleased group
            // incomplete.
            status.isComplete = quests.All(x =>
            {
                if (!status.isRelease)
                    return false;
                var clearCount = progress.GetClearCount(x.questId);
                var rewardSetting = Locator.Instance.Quest.GetIterationRewards(x.questId)
                    .LastOrDefault();
                if (rewardSetting == null && clearCount > 0)
                    return true;
                else if (rewardSetting != null)
                    return rewardSetting.iterationCount <= clearCount;
                return false;
            });
            return status;
        }

        public IEnumerable<CategoryItem> GetCategoryItems()
        {
            return NormalCategories.Select(category =>
            {
                // Chapters flagged ComingSoon are dropped before their quests are flattened into
                // one sequence for the category.
                var quests = Locator.Instance.Quest.GetSettings(category)
                    .Where(x => !x.ComingSoon)
                    .SelectMany(x => x.quests.Values);
                if(category == QuestCategory.Event)
                {
                    // Event quests count only when their chapter can be played on its schedule
                    // now, so past or future events do not affect the category flags.
                    quests = quests.Where(quest =>
                    {
                        return Locator.Instance.Quest.CanPlayChapterOnSchedule(quest.chapterId);
                    });
                }

                var clearStatus = CalcStatus(quests);
                return new CategoryItem
                {
                    category = category,
                    clearStatus = clearStatus,
                };
            });
        }

        public EpisodeInfomation GetEpisodeInformation(QuestCategory category)
        {
            var progress = Player.Instance.QuestProgress;
            var chapters = Locator.Instance.Quest.GetSettings(category);

            // Chapters are grouped by episode, and the ComingSoon chapters of each episode are
            // left out of that episode's status.
            var items = chapters
                .GroupBy(x => x.episodeId)
                .Select(episode => new EpisodeItem
                {
                    id = episode.Key,
                    // Storyのイベントシナリオではクリアすべきステージが存在しないので、
                    //何があってもfalseになるようにする
                    clearStatus = CalcStatus(episode.Where(x => !x.ComingSoon).SelectMany(x => x.quests.Values))
                });

            var lastPlayed = lastPlayedData.GetLastPlayedQuest(chapters.Select(x => x.chapterId));
            var selectIndex = 0;
            // selectIndex becomes the last played chapter's chapterNumber as is, unlike the other
            // Get methods, which subtract one. It stays 0 if that chapter is not in this category.
            if(chapters.Any(x => x.chapterId.Value == lastPlayed.chapterId))
            {
                selectIndex = chapters.First(x => x.chapterId.Value == lastPlayed.chapterId).chapterNumber;
            }

            return new EpisodeInfomation {
                selectIndex = selectIndex ,
                items = items,
                backgroundColor = Color.white
            };
        }

        /// <summary>
        /// チャプターのアイテムを作成する
        /// </summary>
        /// <param name="difficulty"></param>
        /// <param name="chapters"></param>
        /// <returns></returns>
        IEnumerable<ChapterItem> MakeChapterItem(QuestDifficulty difficulty, IEnumerable<QuestChapterSetting> chapters)
        {
            // Returns a deferred query, so CalcStatus and the schedule lookup run again each time
            // the result is enumerated.
            return chapters.Where(x => x.difficulty == difficulty)
                .Select(chapter =>
                {
                    var clearStatus = CalcStatus(chapter.quests.Values);
                    var endTime = DateTime.MinValue;
                    // The schedule refines only chapters that are already released: release is
                    // replaced by whether now falls in the season of the schedule chosen by
                    // FirstMinOrDefault, and that schedule's endAt is kept.
                    if(clearStatus.isRelease)
                    {
                        var schedules = Locator.Instance.Quest.GetOrDefaultQuestSchedule(chapter.chapterId);
                        if(schedules.Any())
                        {
                            var now = TimeSynchronizer.Now;
                            var schedule = schedules
                                .FirstMinOrDefault(x => x.ToNearlyDate() + x.startTimeAt - now);
                            if(schedule != null)
                            {
                                clearStatus.isRelease = schedule.IsInSeasonTime(now);
                                endTime = schedule.endAt;
                            }
                        }
                    }
                    // For a coming-soon chapter, release and comingSoon are both set to whether
                    // every quest of the release-condition chapter has been cleared, replacing any
                    // result from the schedule step. If no condition chapter is found, both flags
                    // are false.
                    if (chapter.ComingSoon)
                    {
                        var releasedCondition = Locator.Instance.Quest.GetOrDefault(chapter.releasedConditionChapterId);
                        if(releasedCondition != null)
                        {
                            var isClear = releasedCondition.quests.Values.All(x => Player.Instance.QuestProgress.GetClearCount(x.questId) > 0);
                            clearStatus.isRelease = isClear;
                            clearStatus.comingSoon = isClear;
                        }
                        else
                        {
                            clearStatus.isRelease = false;
                            clearStatus.comingSoon = false;
                        }
                    }

                    return new ChapterItem
                    {
                        id = chapter.chapterId,
                        banner = chapter.chapterBanner,
                        number = chapter.chapterNumber,
                        clearStatus = clearStatus,
                        endTime = endTime,
                    };
                });
        }

        /// <summary>
        /// 章選択画面の情報を取得する
        /// </summary>
        /// <param name="category"></param>
        /// <param name="episodeId"></param>
        /// <returns></returns>
        public ChapterInformation GetChapterInformation(QuestCategory category, QuestEpisodeID episodeId)
        {
            var chapters = Locator.Instance.Quest.GetSettings(category);
            // Only Memory chapters are narrowed to the given episode. Other categories ignore
            // episodeId.
            if (category == QuestCategory.Memory)
            {
                chapters = chapters.Where(x => x.episodeId == episodeId);
            }

            var items = Difficulties.ToDictionary(k => k, difficulty => MakeChapterItem(difficulty, chapters));
            var lastPlayed = lastPlayedData.GetLastPlayedQuest(chapters.Select(x => x.chapterId));

            // The search covers both difficulties. If no chapter matches, FirstOrDefault returns a
            // default struct whose number is 0, so the index becomes Math.Max(0, -1) = 0. A
            // matching chapter number 3 gives index 2.
            var index = items.SelectMany(x => x.Value)
                .FirstOrDefault(x => x.id.Value == lastPlayed.chapterId)
                .number;
            index = Math.Max(0, index - 1);

            return new ChapterInformation
            {
                selectIndex = index,
                items = items,
                backgroundColor = Color.white
            };
        }

        /// <summary>
        /// イベントの章情報を取得する
        /// </summary>
        /// <returns></returns>
        public EventChapterInformation GetEventChapterInformation()
        {
            // Only event chapters playable on their schedule now are kept, and MakeChapterItem
            // then keeps only those of Normal difficulty.
            var chapters = Locator.Instance.Quest.GetSettings(QuestCategory.Event)
                .Where(quest =>
                {
                    return Locator.Instance.Quest.CanPlayChapterOnSchedule(quest.chapterId);
                });
            var items = MakeChapterItem(QuestDifficulty.Normal, chapters);
            // The last played chapter is looked up among the ids produced by the items query
            // itself, which enumerates that query once.
            var lastPlayed = lastPlayedData.GetLastPlayedQuest(items.Select(x => x.id));
            var index = items.FirstOrDefault(x => x.id.Value == lastPlayed.chapterId)
                .number;
            index = Math.Max(0, index - 1);

            return new EventChapterInformation
            {
                selectIndex = index,
                items = items,
                backgroundColor = Color.white
            };
        }

        /// <summary>
        /// クエスト選択画面の情報を取得する
        /// </summary>
        /// <param name="chapterId"></param>
        /// <returns></returns>
        public QuestInformation GetQuestInformation(QuestChapterID chapterId)
        {
            var chapter = Locator.Instance.Quest.GetOrDefault(chapterId);
            var items = chapter.quests.Values.Select(x =>
            {
                // プログレスからクリア情報を取ってくる
                var progress = Player.Instance.QuestProgress.Progress
                    .FirstOrDefault(p => p.Id == x.questId.Value);
                var rewardSetting = Locator.Instance.Quest.GetIterationRewards(x.questId)
                    .LastOrDefault();

                // With no reward setting, or a last threshold of 0, one clear completes the quest.
                // Otherwise the quest needs the last threshold; for example, threshold 5 means 4
                // clears is false and 5 is true. Without progress it stays false.
                var isComplete = false;
                if (progress != null && rewardSetting == null)
                    isComplete = progress.IterationCount > 0;
                else if(progress != null && rewardSetting != null)
                {
                    if(rewardSetting.iterationCount == 0)
                        isComplete = progress.IterationCount > 0;
                    else
                        isComplete = rewardSetting.iterationCount <= progress.IterationCount;
                }

                return new QuestItem
                {
                    chapterId = chapterId,
                    type = x.type,
                    number = x.questNumber,
                    name = Locator.Instance.Message.GetNameOrDefault(x.questId.Value),
                    questId = x.questId,
                    skitId = x.skitId,
                    recommendedCombatPower = x.recommendedFightingPower,
                    featureEnemyIconId = x.featuredEnemyIcon,
                    featureEnemyJanken = x.featuredEnemyJankenAttribute,
                    dropRewards = Locator.Instance.Quest.GetDropPickupRewards(x.questId),
                    iterationRewards = Locator.Instance.Quest.GetIterationRewards(x.questId),
                    backgroundImage = x.backgroundImage,
                    release = progress != null,
                    playCount = progress != null ? progress.PlayCount : 0,
                    clearCount = progress != null ? progress.IterationCount : 0,
                    isComplete = isComplete
                };
            });

            var lastPlayed = lastPlayedData.GetLastPlayedQuest(chapterId);
            // Same conversion as for chapters: questNumber 4 gives index 3, and no match gives 0.
            var index = items.FirstOrDefault(x => x.questId.Value == lastPlayed.questId)
                .number;
            index = Math.Max(0, index - 1);

            var lastPlayedQuestProgress = Player.Instance.QuestProgress.Progress.FirstOrDefault(x => x.Id == lastPlayed.questId);
            // When the last play was the first clear (before 0, now exactly 1), the index moves
            // one further, so questNumber 2 selects index 2, the next quest.
            if (lastPlayedQuestProgress != null && lastPlayedQuestProgress.IterationCount == 1 && lastPlayed.beforeClearCount == 0)
                index++;

            // The chapter's category picks the color pair, and Normal difficulty uses normalColor
            // while any other uses hardColor.
            var backgroundColor = categoryToColors[chapter.category];
            var qrColor = chapter.difficulty == QuestDifficulty.Normal ?
                backgroundColor.normalColor :
                backgroundColor.hardColor;

            return new QuestInformation {
                category = chapter.category,
                selectIndex = index,
                items = items,
                backgroundColor = qrColor
            };
        }
    }
}

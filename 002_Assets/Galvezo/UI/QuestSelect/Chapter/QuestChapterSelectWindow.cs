/*
 * Chapter select window with normal and hard tabs. Setup builds chapter arrays per difficulty,
 * sets each tab's badge and the hard tab's sealed state, and recreates a pool of rows sized to the
 * largest count of non-coming-soon chapters across difficulties. It then adds one hidden
 * coming-soon entry, shows the current difficulty, and scrolls to the selected index. Switching
 * tabs refills the same pool through UpdateList instead of creating rows, and Setup must run
 * before any tab change because UpdateList reads the chapter dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using Galvezo.Utility;
using SolteRex;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.QuestSelect.Chapter
{
    internal class QuestChapterSelectWindow : AbstractChapterSelectWindow
    {
        [SerializeField]
        private QuestChapterItem itemPrefab;
        [SerializeField]
        private SpriteSwapToggle normalDifficultyToggle;
        [SerializeField]
        private SpriteSwapToggle hardDifficultyToggle;
        [SerializeField]
        private GameObject sealedHardObject;

        private Dictionary<QuestDifficulty, QuestSelectModel.ChapterItem[]> chapters;

        private List<QuestChapterItem> items = new List<QuestChapterItem>();

        private GameObject comingSoonItem;

        /// <summary>
        /// Falls back to normal when either toggle is unassigned, and in that case the setter does
        /// nothing.
        /// </summary>
        private QuestDifficulty CurrentDifficulty
        {
            get
            {
                if (normalDifficultyToggle == null || hardDifficultyToggle == null)
                {
                    return QuestDifficulty.normal;
                }

                // Any state where normal is off counts as hard.
                return normalDifficultyToggle.isOn ? QuestDifficulty.normal : QuestDifficulty.hard;
            }
            set
            {
                if (normalDifficultyToggle == null || hardDifficultyToggle == null)
                {
                    return;
                }

                normalDifficultyToggle.isOn = (value == QuestDifficulty.normal);
                hardDifficultyToggle.isOn = (value == QuestDifficulty.hard);
            }
        }

        public override void OnOpen()
        {
            base.OnOpen();

            // Set before the listeners are added, so this does not call UpdateList ahead of Setup.
            CurrentDifficulty = QuestDifficulty.normal;

            if (normalDifficultyToggle != null)
            {
                // Both toggles fire on a switch, and ChangeDifficulty ignores the one turning off,
                // so each switch rebuilds the list once.
                normalDifficultyToggle.onValueChanged.AddListener((on) => ChangeDifficulty(on, QuestDifficulty.normal));
            }

            if (hardDifficultyToggle != null)
            {
                hardDifficultyToggle.onValueChanged.AddListener((on) => ChangeDifficulty(on, QuestDifficulty.hard));
            }
        }

        private void ChangeDifficulty(bool isOn, QuestDifficulty difficulty)
        {
            if (!isOn)
            {
                return;
            }

            UpdateList(difficulty);
        }

        public void Setup(QuestSelectModel.ChapterInformation info)
        {
            SetBackgroundColor(info.backgroundColor);

            // Both normal and hard keys are indexed below, and a missing key throws
            // KeyNotFoundException when its toggle is assigned.
            chapters = info.items.ToDictionary(k => k.Key, v => v.Value.ToArray());
            if (normalDifficultyToggle != null)
            {
                UpdateDifficultyTab(normalDifficultyToggle, QuestDifficulty.normal, chapters[QuestDifficulty.normal]);
            }

            if (hardDifficultyToggle != null)
            {
                UpdateDifficultyTab(hardDifficultyToggle, QuestDifficulty.hard, chapters[QuestDifficulty.hard]);
            }

            // 現在アイテムを破棄
            items.ForEach(x => Destroy(x.gameObject));
            items.Clear();

            // アイテムの初期化
            var height = 0f;
            // Sized for the largest difficulty: 8 normal and 5 hard non-coming-soon chapters make
            // 8 rows, and an empty dictionary makes Max throw.
            var max = chapters.Max(x => x.Value.Where(y => y.clearStatus.comingSoon == false).Count());
            for (var i = 0; i < max; ++i)
            {
                var element = AddItem(itemPrefab);
                items.Add(element);
                element.name += $" - {i}";

                // All rows come from one prefab, so the first instance's height is used for
                // scrolling, and with no rows it stays 0.
                if (height == 0f)
                {
                    height = element.GetComponent<RectTransform>().sizeDelta.y;
                }
            }

            // Added after the rows, so it sits last in the scroll content.
            comingSoonItem = AddComingSoonItem();
            comingSoonItem.SetActive(false);

            UpdateList(CurrentDifficulty);

            StartCoroutine(AdjustScrollPosition(info.selectIndex, height));
        }

        private void UpdateDifficultyTab(SpriteSwapToggle difficultyToggle, QuestDifficulty difficulty, IEnumerable<QuestSelectModel.ChapterItem> items)
        {
            // ハードが全くリリースされていない場合は封印中
            if (difficulty == QuestDifficulty.hard)
            {
                // Hard stays sealed and non-interactable unless at least one hard chapter is
                // released.
                var isRelease = items.Any(x => x.clearStatus.isRelease);
                sealedHardObject.SetActive(!isRelease);
                difficultyToggle.interactable = isRelease;
            }

            // Needs a child named Badge carrying a MultiSpriteImage, or the lines that follow
            // throw.
            var badge = difficultyToggle.transform.Find("Badge").GetComponent<MultiSpriteImage>();

            // リリースされていない場合は何も表示しない
            if (items.Any(x => x.clearStatus.isRelease) == false)
            {
                badge.enabled = false;
                return;
            }

            // 未読がある時は「NEW」
            if (items.Any(x => x.clearStatus.isRelease && x.clearStatus.isNew))
            {
                // NEW takes priority over the clear and complete sprites.
                badge.ChangeSprite(0);
                return;
            }

            // 全てクリアしていればクリアを表示
            if (items.All(x => x.clearStatus.isClear))
            {
                // Every chapter must be cleared, released or not, and sprite 2 replaces sprite 1
                // when every chapter is also complete.
                badge.ChangeSprite(1);

                // エピソードを全てコンプリートしていればコンプリートを表示
                if (items.All(x => x.clearStatus.isComplete))
                {
                    badge.ChangeSprite(2);
                }
                return;
            }

            // A difficulty that is released but not fully cleared, with nothing new, shows no
            // badge.
            badge.enabled = false;
        }

        private void UpdateList(QuestDifficulty difficulty)
        {
            // Rows map to chapters by position, so row i shows chapter i of this difficulty.
            var cache = chapters[difficulty];

            for (int i = 0; i < items.Count; ++i)
            {
                // リストの数がアイテムの数以上にならないようにする
                if (cache.Length <= i)
                {
                    // Pooled rows beyond this difficulty's chapter count are hidden.
                    items[i].gameObject.SetActive(false);
                    continue;
                }

                // アイテムのセットアップ
                var item = cache[i];
                var clearStatus = item.clearStatus;
                // Unreleased and coming-soon chapters hide their row but keep its slot, so later
                // chapters stay at their own index.
                if (clearStatus.isRelease && clearStatus.comingSoon == false)
                {
                    items[i].gameObject.SetActive(true);
                    items[i].Setup(item.number, item.id, item.banner, difficulty, clearStatus.isNew, clearStatus.isClear, clearStatus.isComplete, OnSelectItem);
                }
                else
                {
                    items[i].gameObject.SetActive(false);
                }
            }

            // The single coming-soon entry shows when any chapter of this difficulty is coming
            // soon.
            comingSoonItem.SetActive(cache.Any(x => x.clearStatus.comingSoon));
        }
    }
}

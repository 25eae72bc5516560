/*
 * Builds the event chapter list. Setup destroys the rows from a previous call, creates one
 * QuestEventChapterItem per chapter through AddItem and appends a hidden coming-soon row.
 * UpdateList then configures or hides each row, and the base class scroll adjustment runs with the
 * selected index and the first row's height. The chapters array and the items list line up by
 * index, and UpdateList relies on that.
 */
namespace Galvezo.UI.QuestSelect.Chapter
{
    using Galvezo.Models.Player;
    using Galvezo.UI;
    using Galvezo.Utility;
    using SolteRex;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;

    class QuestEventChapterSelectWindow : AbstractChapterSelectWindow
    {
        [SerializeField] QuestEventChapterItem itemPrefab;

        QuestSelectModel.ChapterItem[] chapters;
        List<QuestEventChapterItem> items = new List<QuestEventChapterItem>();
        GameObject comingSoonItem;

        public void Setup(
            QuestSelectModel.EventChapterInformation info
            )
        {
            SetBackgroundColor(info.backgroundColor);

            chapters = info.items.ToArray();
            // Rows from an earlier Setup are destroyed and the list is emptied, so indexes match
            // the new chapters array.
            items.ForEach(x => Destroy(x.gameObject));
            items.Clear();

            var itemHeight = 0f;
            foreach (var chapter in chapters)
            {
                var ins = AddItem(itemPrefab);
                items.Add(ins);

                // Only the first row is measured, so every row is taken to share the prefab's
                // height; with no chapters the height stays 0.
                if (itemHeight == 0f)
                {
                    itemHeight = ins.GetComponent<RectTransform>().sizeDelta.y;
                }
            }

            comingSoonItem = AddComingSoonItem();
            comingSoonItem.SetActive(false);

            UpdateList(chapters);

            StartCoroutine(AdjustScrollPosition(info.selectIndex, itemHeight));
        }

        /// <summary>
        /// Row i shows chapter i only when that chapter is released and not flagged coming soon. A
        /// chapter flagged coming soon stays hidden here and is represented instead by the single
        /// coming-soon row. Rows past the end of the array are hidden.
        /// </summary>
        void UpdateList(QuestSelectModel.ChapterItem[] chapters)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (chapters.Length <= i)
                {
                    items[i].gameObject.SetActive(false);
                }
                else
                {
                    var item = chapters[i];
                    var clearStatus = item.clearStatus;
                    if (clearStatus.isRelease && !clearStatus.comingSoon)
                    {
                        items[i].gameObject.SetActive(true);

                        var isNew = clearStatus.isNew;
                        var isClear = clearStatus.isClear;
                        var isComplete = clearStatus.isComplete;

                        items[i].Setup(
                            item.number,
                            item.id,
                            item.banner,
                            item.endTime,
                            isNew,
                            isClear,
                            isComplete,
                            OnSelectItem
                        );
                    }
                    else
                    {
                        items[i].gameObject.SetActive(false);
                    }
                }
            }

            // 非表示解除されていないイベントクエスト
            // 非表示解除予告
            comingSoonItem.SetActive(chapters.Any(x => x.clearStatus.comingSoon));
        }
    }
}

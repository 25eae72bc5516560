/*
 * Fills one event chapter row of a scrollable list: Setup hands the number, id and selection
 * callback to the base class, sets the banner icon and picks a badge sprite, then decides whether
 * the remaining-time label is shown. UpdateTime formats that label from the endTime field against
 * TimeSynchronizer.Now. updateDisposable holds the once-per-second timer subscription, which
 * OnDestroy disposes.
 */
namespace Galvezo.UI.QuestSelect.Chapter
{
    using Galvezo.Network.Rpc;
    using Galvezo.Utility;
    using SolteRex;
    using System;
    using UniRx;
    using UnityEngine;

    class QuestEventChapterItem : AbstractQuestChapterItem
    {
        [SerializeField] IconImage bunner;
        [SerializeField] SyncText effectiveTimeText;
        /// <summary>
        /// Deadline read by UpdateTime on each tick; Setup assigns it before any timer starts.
        /// </summary>
        DateTime endTime;
        /// <summary>
        /// Subscription to the one-second interval; it is disposed and nulled so a destroyed or
        /// reused row stops writing to its label.
        /// </summary>
        IDisposable updateDisposable;

        void OnDestroy()
        {
            if (updateDisposable != null)
            {
                updateDisposable.Dispose();
                updateDisposable = null;
            }
        }

        public
        void Setup(
            int number,
            QuestChapterID chapterId,
            IconID bunnerId,
            DateTime endTime,
            bool isNew,
            bool isClear,
            bool isComplete,
            System.Action<int, QuestChapterID> onSelectItem
            )
        {
            SetupInternal(number, chapterId, onSelectItem);
            this.endTime = endTime;

            bunner.Set(IconType.QuestEventChapterDetail, bunnerId, false, false);

            var badgeController = transform.Find("Badge").GetComponent<MultiSpriteImage>();
            // Badge priority is complete, then clear, then new, so a chapter that is both complete
            // and new shows sprite 2; with none of the three the badge component is disabled
            // instead of given a sprite.
            if (isComplete)
            {
                badgeController.ChangeSprite(2);
            }
            else if (isClear)
            {
                badgeController.ChangeSprite(1);
            }
            else if (isNew)
            {
                badgeController.ChangeSprite(0);
            }
            else
            {
                badgeController.enabled = false;
            }

            // 有効時間を表示
            endTime = DateTime.MinValue;
            if (endTime == DateTime.MinValue || endTime < TimeSynchronizer.Now)
            {
                effectiveTimeText.gameObject.SetActive(false);
            }
            else
            {
                effectiveTimeText.gameObject.SetActive(true);

                // Any earlier timer is disposed before subscribing again, so a reused row never
                // has two tickers writing the same label.
                if (updateDisposable != null)
                {
                    updateDisposable.Dispose();
                    updateDisposable = null;
                }

                // Draws the label at once, because Interval first fires only after one second.
                UpdateTime(0);

                updateDisposable = Observable.Interval(System.TimeSpan.FromSeconds(1)).Subscribe(UpdateTime);
            }

        }

        /// <summary>
        /// Picks the largest whole unit: 2 days 5 hours left shows 2 with the day message, 0 days 3
        /// hours shows 3 with the hour message, and anything under an hour shows minutes floored at
        /// 1, so 20 seconds or a past deadline both show 1.
        /// </summary>
        void UpdateTime(long a)
        {
            var now = TimeSynchronizer.Now;

            var diff = endTime - now;
            if ((int)diff.TotalDays > 0)
            {
                effectiveTimeText.SyncFormat(new MessageId("Msg_QuestSelect_0060"), (int)diff.TotalDays);
            }
            else if ((int)diff.TotalHours > 0)
            {
                effectiveTimeText.SyncFormat(new MessageId("Msg_QuestSelect_0070"), (int)diff.TotalHours);
            }
            else
            {
                effectiveTimeText.SyncFormat(new MessageId("Msg_QuestSelect_0080"), Mathf.Max((int)diff.TotalMinutes, 1));
            }
        }
    }
}

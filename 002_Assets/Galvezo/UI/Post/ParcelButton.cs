/*
 * Renders one entry of the post list: its title, its read state, the attached reward icon and a
 * remaining-time label for parcels that have a receiving deadline. UpdateButton sets Id, and the
 * click listener from RegistOnClick reads Id when the click happens. One registration therefore
 * serves every parcel the button shows later.
 */
using System;
using Galvezo.Network.Rpc;
using Galvezo.Icon;
using Galvezo.Utility;
using SolteRex;
using UnityEngine;
using UnityEngine.UI;
using TimeCalculator = Galvezo.Utility.TimeCalculator;

namespace Galvezo.UI.Post
{
    public class ParcelButton : MonoBehaviour
    {
        [SerializeField] SyncText title;
        [SerializeField] Transform deadlineTexts;
        [SerializeField] SyncText deadlineValue;
        [SerializeField] SyncText deadlineUnit;
        [SerializeField] SyncText itemCount;
        [SerializeField] RewardIcon rewardIcon;
        [SerializeField] BooleanMultiSpriteImage background;
        [SerializeField] BooleanMultiSpriteImage notification;

        public string Id { get; private set; }

        public void RegistOnClick(Action<string> callback)
        {
            var button = GetComponent<Button>();
            button.onClick.AddListener(() => callback(Id));
        }

        public void RegistOnLongTapRewardIcon(Action<RewardType, RewardID, int> callback)
        {
            rewardIcon.OnLongTap += callback;
        }

        public void UpdateButton(Parcel data)
        {
            // Every child of deadlineTexts is shown only when a deadline exists; the first child
            // and deadlineValue are then forced visible, so the text for parcels without a
            // deadline still appears.
            foreach (Transform item in deadlineTexts)
            {
                item.gameObject.SetActive(data.ReceivingPeriodAt.HasValue);
            }
            deadlineTexts.GetChild(0).gameObject.SetActive(true);
            deadlineValue.gameObject.SetActive(true);

            if (data.ReceivingPeriodAt.HasValue)
            {
                var receivingPeriodAt = TimeCalculator.FromUnixTime(data.ReceivingPeriodAt.Value);
                // Remaining time is measured against TimeSynchronizer's clock rather than the
                // device clock.
                var deadline = receivingPeriodAt.Subtract(TimeSynchronizer.UtcNow);
                foreach (Transform item in deadlineTexts)
                {
                    var syncText = item.GetComponent<SyncText>();
                    // Every child must carry a SyncText; with less than 24 hours left, all of them
                    // turn red.
                    syncText.color = (deadline.TotalHours < 24) ? Color.red : Color.black;
                }

                // Sync sets the leading message text, and each branch below appends the number to
                // it.
                deadlineValue.Sync(new MessageId("Msg_Post_0110"));

                // Picks the largest whole unit: 90 minutes shows Hours 1 with the hour unit, 3
                // days 5 hours shows Days 3, and anything under a minute, including a deadline
                // already passed, shows 1 with the minute unit.
                if (deadline.TotalSeconds < 60)
                {
                    deadlineValue.text += 1;
                    deadlineUnit.Sync(new MessageId("Msg_Post_0120"));
                }
                else if (deadline.TotalMinutes < 60)
                {
                    deadlineValue.text += deadline.Minutes;
                    deadlineUnit.Sync(new MessageId("Msg_Post_0120"));
                }
                else if (deadline.TotalHours < 24)
                {
                    deadlineValue.text += deadline.Hours;
                    deadlineUnit.Sync(new MessageId("Msg_Post_0130"));
                }
                else
                {
                    deadlineValue.text += deadline.Days;
                    deadlineUnit.Sync(new MessageId("Msg_Post_0140"));
                }
            }
            else
            {
                foreach (Transform item in deadlineTexts)
                {
                    var syncText = item.GetComponent<SyncText>();
                    syncText.color = Color.black;
                }

                deadlineValue.Sync(new MessageId("Msg_Post_0150"));
            }

            Id = data.Id;
            background.Flag = data.Read;
            notification.Flag = !data.Read;
            title.text = data.Subject;

            gameObject.SetActive(true);

            // Without a gift the icon is hidden and the method returns, after the button itself
            // has already been activated.
            if (data.Gift == null)
            {
                rewardIcon.gameObject.SetActive(false);
                return;
            }

            rewardIcon.Set(data.Gift);
            rewardIcon.gameObject.SetActive(true);
        }
    }
}

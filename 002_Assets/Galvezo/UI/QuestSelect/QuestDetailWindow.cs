/*
 * Popup showing one quest's details with a departure button. Create chooses the event or normal
 * window layout by quest type and adds the window through the Controller singleton. Setup then
 * fills the QuestSelectInformation panel from master settings, the player's progress and the
 * reward tables, and remembers the quest and chapter ids. Pressing departure records those ids as
 * the last played quest in client save data, then raises OnDeparture, so subscribers run after the
 * save.
 */
using Galvezo.Models.Player;
using Galvezo.Network.Rpc;
using Galvezo.Utility;
using SolteRex;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.QuestSelect
{
    using Player = Galvezo.Models.Player.Player;
    public class QuestDetailWindow : Window
    {
        [SerializeField] QuestSelectInformation information;
        [SerializeField] Button depatureButton;
        [SerializeField] SyncText depatureButtonLabel;
        [SerializeField] Button closeButton;

        QuestID questId;
        QuestChapterID chapterId;

        /// <summary>
        /// Event quests open the EventQuestInformation layout and every other type the
        /// QuestInformation layout, both on the FrontBack layer.
        /// </summary>
        public static QuestDetailWindow Create(SolteRex.QuestType type)
        {
            var controller = SingletonMonoBehaviour<Controller>.Instance;
            // クエストタイプに応じてウィンドウを選ぶ
            var windowType = type == QuestType.Event ? WindowType.EventQuestInformation : WindowType.QuestInformation;
            var window = controller.AddWindow<QuestDetailWindow>(windowType, Layer.FrontBack, true);
            return window;
        }

        public override void OnOpen()
        {
            this.depatureButton.onClick.AddListener(this.Departure);
            this.closeButton.onClick.AddListener(this.CloseWindow);
            // The base open step runs as PopupOpen's callback rather than directly; OnClose wraps
            // base.OnClose the same way with PopupClose.
            this.PopupOpen(() => base.OnOpen());
        }

        public override void OnClose()
        {
            this.PopupClose(() => base.OnClose());
        }

        public override bool OnBackKey()
        {
            PlayBackKeySe();
            CloseWindow();
            return true;
        }

        void Departure()
        {
            // The ids stay null until SetupInternal succeeds, so departing from a window that was
            // never set up skips the save but still raises OnDeparture.
            if (chapterId != null && questId != null)
            {
                LastPlayedQuests data;
                // With no saved data yet, this starts from an empty list, so the first departure
                // adds one record.
                if (!ClientSaveData.GetData(ClientSaveDataKey.LastPlayedQuests, out data))
                {
                    data = new LastPlayedQuests()
                    {
                        quests = new List<LastPlayedQuest>()
                    };
                }

                var lastPlayedIdHolder = new LastPlayedIdHolder(data);
                // The timestamp is in synchronized-clock ticks; LastPlayedIdHolder orders entries
                // by this value to find the newest.
                lastPlayedIdHolder.UpdateLastPlayQuestId(chapterId, questId, TimeSynchronizer.Now.Ticks);
                ClientSaveData.SetData<LastPlayedQuests>(ClientSaveDataKey.LastPlayedQuests, lastPlayedIdHolder.Data);
            }

            OnDeparture();
        }

        /// <summary>
        /// An empty or omitted customText leaves the current label unchanged; only the interactable
        /// flag changes on every call.
        /// </summary>
        public void ChangeButtonState(bool enable, string customText = "")
        {
            this.depatureButton.interactable = enable;

            if (!string.IsNullOrEmpty(customText))
            {
                this.depatureButtonLabel.text = customText;
            }
        }

        public virtual void Setup(QuestMasterSetting setting)
        {
            SetupInternal(setting);
        }

        protected bool SetupInternal(QuestMasterSetting setting)
        {
            // Progress is matched by the quest id's Value; with no match the window closes and
            // false is returned to the caller.
            var progress = Player.Instance.QuestProgress.Progress.FirstOrDefault(x => x.Id == setting.questId.Value);
            if (progress == null)
            {
                this.CloseWindow();
                return false;
            }

            this.questId = setting.questId;
            this.chapterId = setting.chapterId;
            var dropRewards = Locator.Instance.Quest.GetDropPickupRewards(setting.questId);
            var iterationsReward = Locator.Instance.Quest.GetIterationRewards(setting.questId);
            // Number of iteration reward tiers; with zero tiers Max would throw, so isComplete
            // branches on this count.
            var iterationRewardTableCount = iterationsReward.Count(); // 報酬の数
            // isComplete means the highest iteration threshold has been reached: with thresholds
            // 1, 5 and 10, 7 iterations give false and 10 give true. A quest without iteration
            // rewards counts as complete after one iteration.
            information.Setup(
                new QuestSelectModel.QuestItem()
                {
                    name = Locator.Instance.Message.GetNameOrDefault(setting.questId.Value),
                    questId = setting.questId,
                    chapterId = setting.chapterId,
                    type = setting.type,
                    skitId = setting.skitId,
                    number = setting.questNumber,
                    dropRewards = dropRewards,
                    iterationRewards = iterationsReward,
                    featureEnemyIconId = setting.featuredEnemyIcon,
                    featureEnemyJanken = setting.featuredEnemyJankenAttribute,
                    recommendedCombatPower = setting.recommendedFightingPower,
                    backgroundImage = setting.backgroundImage,
                    release = true,
                    playCount = progress.PlayCount,
                    clearCount = progress.IterationCount,
                    isComplete = (iterationRewardTableCount > 0) ? progress.IterationCount >= iterationsReward.Max(x => x.iterationCount) : (progress.IterationCount >= 1)
                }
            );

            return true;
        }

        /// <summary>
        /// Starts with an empty handler, so Departure can invoke it with no subscribers.
        /// </summary>
        public event Action OnDeparture = () => { };
    }
}

/*
 * Overhead quest banner for a quest NPC. Setup fills in the difficulty, banner, new badge and
 * category label from a quest setting, then adds a click listener; Dispose removes all listeners
 * so a later Setup does not stack them. The popup is visible only when both the rendering flag and
 * InSeason are set. ShowNextInterval and ShowCurrentQuest switch between a countdown view and the
 * quest view.
 */
using UnityEngine;
using Galvezo.UI;
using System;
using SolteRex;
using Galvezo.Utility;
using UnityEngine.UI;

namespace Galvezo.Scene.Lobby.Character.Npc.Popup
{
    public class QuestPopup : NpcPopup
    {
        [SerializeField]
        private IconImage bannerImage = null;

        [SerializeField]
        private MultiSpriteImage difficultyImage = null;

        [SerializeField]
        private GameObject newIconImage = null;

        [SerializeField]
        private SyncText timeText = null;

        [SerializeField]
        private SyncText nameText = null;

        [SerializeField]
        private Image labelImage = null;

        [SerializeField]
        private Color[] labelcolors = null;

        /// <summary>
        /// Message id passed, together with the chosen countdown format, to timeText.SyncFormat.
        /// </summary>
        private static readonly MessageId message = new MessageId("Msg_Common_8010");

        private bool enabledForRendering = false;

        private bool inSeason = false;

        /// <summary>
        /// Kept so ShowCurrentQuest can restore the new badge after ShowNextInterval hides it.
        /// </summary>
        private bool isNew = false;

        public bool InSeason
        {
            get { return this.inSeason; }
            set
            {
                this.inSeason = value;
                UpdateActiveState();
            }
        }

        public void Setup(QuestMasterSetting setting, bool isNew, System.Action onClick)
        {
            this.difficultyImage.ChangeSprite((int)setting.difficulty);
            // General quests use the QuestIncomple icon type and every other category uses
            // QuestEncourage, both with the same signboard image.
            if (setting.category == QuestCategory.General)
            {
                this.bannerImage.Set(IconType.QuestIncomple, setting.invitationSignboardBaseImage, true, false);
            }
            else
            {
                this.bannerImage.Set(IconType.QuestEncourage, setting.invitationSignboardBaseImage, true, false);
            }
            this.SetNewIcon(isNew);
            this.SetQuestLabel(setting);
            // Each call adds another listener, so Dispose must clear them before the popup is set
            // up again.
            this.button.onClick.AddListener(() => { onClick.Invoke(); });
        }

        public void Dispose()
        {
            this.button.onClick.RemoveAllListeners();
        }

        public void SetNewIcon(bool enable)
        {
            this.isNew = enable;
            this.newIconImage.SetActive(enable);
        }

        public override void SetEnabledForRendering(bool enabled)
        {
            this.enabledForRendering = enabled;
            UpdateActiveState();
        }

        private void UpdateActiveState()
        {
            gameObject.SetActive(this.enabledForRendering && this.inSeason);
        }

        /// <summary>
        /// Picks the message by the largest unit above one: more than a day picks 8020, more than
        /// an hour 8030, and anything else 8040. Example: 25 hours is about 1.04 days, giving 8020,
        /// while exactly 24 hours is not above one day and falls to 8030.
        /// </summary>
        public void ShowNextInterval(TimeSpan remainTime)
        {
            this.timeText.gameObject.SetActive(true);
            this.difficultyImage.gameObject.SetActive(false);
            this.bannerImage.gameObject.SetActive(false);
            this.newIconImage.SetActive(false);
            string format = string.Empty;
            if (remainTime.TotalDays > 1)
            {
                format = Locator.Instance.Message.GetOrDefault(new MessageId("Msg_Common_8020"));
            }
            else if (remainTime.TotalHours > 1)
            {
                format = Locator.Instance.Message.GetOrDefault(new MessageId("Msg_Common_8030"));
            }
            else
            {
                format = Locator.Instance.Message.GetOrDefault(new MessageId("Msg_Common_8040"));
            }
            this.timeText.SyncFormat(message, format);
        }

        public void ShowCurrentQuest()
        {
            this.timeText.gameObject.SetActive(false);
            this.difficultyImage.gameObject.SetActive(true);
            this.bannerImage.gameObject.SetActive(true);
            this.newIconImage.SetActive(this.isNew);
        }

        /// <summary>
        /// Spot uses label colour 0, General 1 and Special 2, so labelcolors needs at least three
        /// entries, and unknown categories get black. The chapter text puts chapterNumber and
        /// questNumber into message 8150 and is used only by General and Spot.
        /// </summary>
        private void SetQuestLabel(QuestMasterSetting setting)
        {
            var chapter = Locator.Instance.Message.GetOrDefault(new MessageId("Msg_Common_8150"));
            var chapterName = string.Format(chapter, setting.chapterNumber, setting.questNumber);
            switch (setting.category)
            {
                case QuestCategory.Special:
                    this.labelImage.color = this.labelcolors[2];
                    this.nameText.Sync(new MessageId("Msg_Common_8110"));
                    break;
                case QuestCategory.General:
                    this.labelImage.color = this.labelcolors[1];
                    this.nameText.SyncFormat(new MessageId("Msg_Common_8120"), chapterName);
                    break;
                case QuestCategory.Spot:
                    this.labelImage.color = this.labelcolors[0];
                    this.nameText.SyncFormat(new MessageId("Msg_Common_8130"), chapterName);
                    break;
                default:
                    this.labelImage.color = Color.black;
                    this.nameText.Sync(new MessageId("Msg_Common_8140"));
                    break;
            }
        }
    }
}

/*
 * Shows the quests of one chapter in a scroll view and lets the player step through them, choose a
 * team and a privacy setting, and depart. The parent window supplies callbacks through
 * RegisterEvent and data through Setup. OnOpen has to run first because it creates the background
 * and finds the buttons that Setup and the index handler use. A ScrollViewContext holds the
 * selected index, and each index change swaps the battle or skit panel and updates the departure
 * state. Departure, from the button or a double click, reports the selected quest, the privacy
 * flag and the team index to the parent.
 */
using System.Collections.Generic;
using System.Linq;
using Galvezo.Asset;
using Galvezo.Generic;
using Galvezo.Generic.Quest;
using Galvezo.Models.Tutorial;
using Galvezo.Network.Rpc;
using Galvezo.Sound;
using Galvezo.Tutorial;
using Galvezo.UI.QuestSelect.Scroll;
using Galvezo.Utility;
using SolteRex;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.QuestSelect
{
    internal class QuestSelectWindow : Window
    {
        /// <summary>
        /// Chapter title formats: the regular one takes the chapter number and name, the event one
        /// only the name.
        /// </summary>
        private static readonly MessageId ChapterTitleFormat
            = new MessageId("Msg_QuestSelect_0150");

        private static readonly MessageId EventChapterTitleFormat
            = new MessageId("Msg_QuestSelect_0160");

        [SerializeField] private QuestWindowBackground backgroundPrefab;
        [SerializeField] private QuestScrollView scrollView;
        [SerializeField] private MultiSpriteImage categoryImage;
        [SerializeField] private SyncText chapterTitleLabel;
        [SerializeField] private QuestSelectBattleInformation battleInfo;
        [SerializeField] private QuestSelectSkitInformation skitInfo;
        [SerializeField] private QuestTeamSelect teamSelect;
        [SerializeField] private Transform privateSelectRoot;

        private List<QuestSelectModel.QuestItem> cellData;
        private ScrollViewContext context;
        private QuestWindowBackground background;

        private Button scrollButtonRight;
        private Button scrollButtonLeft;
        private Button departureButton;

        /// <summary>
        /// Private departure flag; it stays false until toggled, so quests start as open.
        /// </summary>
        private bool isPrivate;
        /// <summary>
        /// Stops the double-click handler from being added twice if Setup runs more than once.
        /// </summary>
        private bool isDoubleClickRegistered;

        /// <summary>
        /// Both callbacks default to no-ops, so input that arrives before RegisterEvent does
        /// nothing.
        /// </summary>
        private System.Action onBack = () => { };
        /// <summary>クエスト決定時の処理。</summary>
        private System.Action<QuestChapterID, QuestID, bool, int> onSelectItem = (a, b, c, d) => { };

        public override void OnOpen()
        {
            // The background is created under this window and moved to the first sibling so it
            // renders behind the other children; Setup colors it.
            this.background = Instantiate(this.backgroundPrefab, transform, false);
            this.background.transform.SetAsFirstSibling();
            // Applies the current flag to the open and private toggle objects.
            this.ChangePrivate(this.isPrivate);
            base.OnOpen();
            transform.Find("BackButton@button").GetComponent<Button>()
                .onClick.AddListener(() => this.onBack());
            this.scrollButtonLeft = transform.Find("Common_button_left").GetComponent<Button>();
            // The arrows move the selection by one, and SelectCell ignores steps past either end.
            this.scrollButtonLeft.onClick.AddListener(() => this.SelectCell(this.context.SelectedIndex - 1));
            this.scrollButtonRight = transform.Find("Common_button_right").GetComponent<Button>();
            this.scrollButtonRight.onClick.AddListener(() => this.SelectCell(this.context.SelectedIndex + 1));
            this.privateSelectRoot.Find("Quest_Lock_Bg").GetComponent<Button>()
                .onClick.AddListener(() => this.ChangePrivate(!this.isPrivate));
            this.departureButton = transform.Find("LeaveButton_Area/Quest_Leave_Bg/Common_Button_Agree_n").GetComponent<Button>();
            this.departureButton.onClick.AddListener(this.OnClickDepartureButton);
        }

        public override void OnClose()
        {
            scrollView.OnDoubleClick -= _ => OnClickDepartureButton();
            base.OnClose();
        }

        public override bool OnBackKey()
        {
            this.onBack();
            return true;
        }

        public void RegisterEvent(
            System.Action onBack,
            System.Action<QuestChapterID, QuestID, bool, int> onSelectItem)
        {
            this.onBack = onBack;
            this.onSelectItem = onSelectItem;
        }

        public void Setup(int chapterNumber, QuestChapterID chapterId, QuestSelectModel.QuestInformation info, int initTeamIndex, List<ResponseTeam> teams)
        {
            this.background.SetColor(info.backgroundColor);
            this.categoryImage.ChangeSprite((int)info.category);
            // カテゴリがイベントは別の名称とする
            if (info.category == QuestCategory.Event)
            {
                chapterTitleLabel.SyncFormat(EventChapterTitleFormat, Locator.Instance.Message.GetNameOrDefault(chapterId.Value));
            }
            else
            {
                this.chapterTitleLabel.SyncFormat(ChapterTitleFormat, chapterNumber,
                            Locator.Instance.Message.GetNameOrDefault(chapterId.Value));
            }

            // The items are copied into a list so that OnChangedIndex and departure can index
            // them.
            this.cellData = info.items.ToList();
            this.context = new ScrollViewContext(this.cellData.Count);
            this.context.OnChangedIndex = this.OnChangedIndex;
            // Clamps the saved index into range: with 3 items, 5 becomes 2 and -1 becomes 0. The
            // scroll sound handler is attached only afterwards, so this initial assignment cannot
            // play it.
            this.context.SelectedIndex = Mathf.Clamp(info.selectIndex, 0, this.cellData.Count - 1);

            this.context.OnChangedIndex += this.PlayChangeIndexSe;
            if (!this.isDoubleClickRegistered)
            {
                scrollView.OnDoubleClick += _ => OnClickDepartureButton();
                this.isDoubleClickRegistered = true;
            }
            // The scroll view receives the data and context first, and then the initial selection
            // is pushed to it.
            scrollView.UpdateData(this.cellData, this.context);
            scrollView.UpdateSelection(this.context.SelectedIndex);

            teamSelect.Setup(initTeamIndex, teams);
            // Starts the quest list tutorial for this timing every time the list is set up.
            TutorialLauncher.PlayTutorial(TutorialStartTiming.ShowQuestList);
        }

        /// <summary>
        /// Refreshes the side panels for the newly selected item. Example with 3 items: index 0
        /// hides the left arrow, index 2 hides the right one, and index 1 shows both. Team
        /// selection and the private toggle appear only for battle quests, and departure is enabled
        /// only for released ones.
        /// </summary>
        private void OnChangedIndex(int index)
        {
            var item = this.cellData[index];

            this.scrollButtonLeft.gameObject.SetActive(index != 0);
            this.scrollButtonRight.gameObject.SetActive(index != this.cellData.Count - 1);
            this.battleInfo.gameObject.SetActive(item.type == QuestType.Battle);
            // Setup runs only on the panel that was just activated.
            if (this.battleInfo.gameObject.activeSelf)
            {
                this.battleInfo.Setup(item);
            }
            this.skitInfo.gameObject.SetActive(item.type == QuestType.Skit);
            if (this.skitInfo.gameObject.activeSelf)
            {
                this.skitInfo.Setup(item);
            }

            this.teamSelect.gameObject.SetActive(item.type == QuestType.Battle);
            this.privateSelectRoot.gameObject.SetActive(item.type == QuestType.Battle);

            this.departureButton.interactable = item.release;
        }

        private void PlayChangeIndexSe(int index)
        {
            SoundManager.Instance.PlaySystemSe("se_sys_cursor_quest_scroll");
        }

        private void SelectCell(int index)
        {
            if (index >= 0 && index < this.cellData.Count)
            {
                scrollView.UpdateSelection(index);
            }
        }

        /// <summary>
        /// Shows the Open child when public and the Private child when private, so only one of them
        /// is visible.
        /// </summary>
        private void ChangePrivate(bool isPrivate)
        {
            this.isPrivate = isPrivate;
            this.privateSelectRoot.Find("Open@button").gameObject.SetActive(!this.isPrivate);
            this.privateSelectRoot.Find("Private@button").gameObject.SetActive(this.isPrivate);
        }

        private void OnClickDepartureButton()
        {
            // Double clicks reach here regardless of the button's interactable state, so the
            // release check is repeated before the quest, privacy flag and selected team index are
            // reported.
            QuestSelectModel.QuestItem item = this.cellData[this.context.SelectedIndex];
            if (item.release)
            {
                onSelectItem.Invoke(item.chapterId, item.questId, this.isPrivate, teamSelect.SelectTeamIndex);
            }
        }
    }
}

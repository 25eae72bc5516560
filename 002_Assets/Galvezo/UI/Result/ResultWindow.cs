/*
 * Runs the quest result screen: a row of panels that slide in from the right one at a time, the
 * party members who can receive nice reactions, and the exits to replay or leave. Setup stores the
 * quest, result data and callbacks, then one frame later parks every panel off-screen and shows
 * the first. NextPanel advances by asking SetRewardPanel whether each panel has anything to show
 * and skipping those that do not, and it waits for reward panels still playing their effects.
 * Reaching the last panel turns off advancing and runs the follow-up dialogs in a fixed order.
 */
using System;
using System.Linq;
using Galvezo.Asset.AssetBundle;
using Galvezo.Generic;
using Galvezo.Network.Rpc;
using Galvezo.Scene.Action;
using Galvezo.Sound;
using Galvezo.UI.QuestSelect;
using Galvezo.Utility;
using SolteRex;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Result
{
    public class ResultWindow : Window
    {
        [SerializeField]
        private SyncText questNumber;

        [SerializeField]
        private SyncText questTitle;

        [SerializeField]
        private TeamMember teamMember;

        [SerializeField]
        private RectTransform[] panels;

        [SerializeField]
        private Button nextButton;

        [SerializeField]
        private Button backgroundButton;

        [SerializeField]
        private Button oneMoreButton;

        [SerializeField]
        private Button questSelectButton;

        private QuestMasterSetting setting;

        private GetQuestResultResponseData reward;

        private PlayerCharacter myCharacter;

        private float windowWidth;

        private bool cleard;

        private bool usedSignboard;

        /// <summary>
        /// Index of the shown panel; -1 before the first NextPanel call.
        /// </summary>
        private int panelIndex = -1;

        private RectTransform current;

        /// <summary>
        /// Called with the quest ID to replay it, or with nulls to leave the result screen.
        /// </summary>
        private Action<QuestID, int?> onLogout;

        public override void OnOpen()
        {
            base.OnOpen();

            this.nextButton.onClick.AddListener(() => this.NextPanel());
            this.backgroundButton.onClick.AddListener(() => this.NextPanel());
            this.oneMoreButton.onClick.AddListener(() => this.onLogout(
                setting.questId,
                null
            ));

            // The signboard flag is read once and cleared; it picks the leave button's label and
            // decides whether Logout asks for quest select to open.
            SceneShared.Instance.TryGetValue(SceneSharedKey.UsedSignboard, out this.usedSignboard);
            SceneShared.Instance.Set(SceneSharedKey.UsedSignboard, false);
            var questSelectButtonLabel = this.questSelectButton.transform.Find("label").GetComponent<SyncText>();
            questSelectButtonLabel.Sync(usedSignboard ? new MessageId("Msg_Result_0110") : new MessageId("Msg_Result_0120"));
            this.questSelectButton.onClick.AddListener(() => this.Logout());
        }

        /// <summary>
        /// Always consumes the back key: it acts as the next button and, on the last panel, leaves.
        /// </summary>
        public override bool OnBackKey()
        {
            if(this.panelIndex >= this.panels.Length - 1)
            {
                this.Logout();
                return true;
            }
            this.NextPanel();
            return true;
        }

        private void Logout()
        {
            // Quest select is requested only when no signboard was used.
            SceneShared.Instance.Set(SceneSharedKey.OpenQuestSelect, !this.usedSignboard);
            this.onLogout(null, null);
        }

        public void Setup(
            bool cleard,
            QuestMasterSetting setting,
            PlayerCharacter myCharacter,
            PlayerCharacter[] characters,
            GetQuestResultResponseData reward,
            Action<PlayerID> onSendNice,
            Action<QuestID, int?> onLogout
        )
        {
            this.onLogout = onLogout;

            this.cleard = cleard;
            this.setting = setting;
            this.reward = reward;

            this.myCharacter = myCharacter;

            this.questNumber.SyncFormat(
                new MessageId("Msg_Result_0140"),
                setting.chapterNumber,
                setting.questNumber
            );
            this.questTitle.text = Locator.Instance.Message.GetNameOrDefault(setting.questId.Value);

            this.teamMember.Set(myCharacter, characters, onSendNice);

            // The width is read one frame after Setup, and every panel is placed one window width
            // to the right before the first one slides in.
            Observable.NextFrame(FrameCountType.Update)
                .Subscribe(_ => {
                    this.windowWidth = this.GetComponent<RectTransform>().rect.width;
                    for(int i = 0; i < this.panels.Length; i++)
                    {
                        this.panels[i].anchoredPosition = Vector2.right * windowWidth;
                    }
                    this.NextPanel();
                })
                .AddTo(gameObject);

        }

        /// <summary>
        /// 次のパネルに遷移する。
        /// cleardフラグが立っていない場合、クエストリザルトの遷移は行わない
        /// </summary>
        private void NextPanel()
        {
            // The clamp keeps the index in range once the last panel is reached.
            this.panelIndex = Mathf.Min(panels.Length - 1, panelIndex);
            // Input while the current panel is still moving is ignored, so fast taps cannot skip
            // panels.
            if(panelIndex >= 0 && LeanTween.isTweening(panels[panelIndex])) {
                return;
            }

            // Drop and repeat-clear reward panels hold the screen until their effects report
            // IsFinished.
            if(current != null) {
                if(current.GetComponent<ResultDropReward>() != null) {
                    if(!current.GetComponent<ResultDropReward>().IsFinished) return;
                }
                if(current.GetComponent<ResultIterationReward>() != null) {
                    if(!current.GetComponent<ResultIterationReward>().IsFinished) return;
                }

                // temp keeps the outgoing panel for the callback, because current is replaced
                // below before the slide ends.
                var temp = current;
                LeanTween.moveX(current, -windowWidth, 0.3f).setEaseInBack().setOnComplete(() => {
                    temp.gameObject.SetActive(false);
                });    
            }
            // Each step moves to the next panel and stops when SetRewardPanel accepts it. The loop
            // cannot pass the last panel, which is shown whatever it returns: with three panels
            // and an uncleared quest every call returns false, so the index goes from -1 straight
            // to 2.
            for(int i = panelIndex; i < panels.Length - 1; i++) {
                this.panelIndex++;
                if(this.SetRewardPanel(panels[panelIndex].gameObject)) {
                    break;
                }
            }
            panels[panelIndex].gameObject.SetActive(true);
            current = panels[panelIndex];
            // On the last panel the next button and background tap are turned off and the
            // notifications start.
            if(this.panelIndex == panels.Length - 1)
            {
                this.nextButton.gameObject.SetActive(false);
                this.backgroundButton.enabled = false;
                this.ShowNotification();
            }
            LeanTween.moveX(panels[panelIndex], 0, 0.3f).setEaseInBack();

        }

        private bool SetRewardPanel(GameObject panel)
        {
            // An uncleared quest skips every panel, so only the last one is reached.
            if(!this.cleard) return false;

            MonoBehaviour reward = panel.GetComponent<ResultDropReward>();

            if(reward != null)
            {
                // The drop panel is skipped when nothing was obtained; otherwise it also gets the
                // repeat-clear reward set for exactly this clear count, or null.
                if(this.reward.ObtainedRewards.Count == 0) {
                    return false;
                }
                (reward as ResultDropReward).Set(
                    this.reward.ObtainedRewards,
                    Locator.Instance.Quest.GetIterationRewards(this.setting.questId)
                        .Where(x => x.iterationCount == this.reward.IterationCount)
                        .Select(x => x.reward)
                        .FirstOrDefault()
                );
                return true;
            }

            reward = panel.GetComponent<ResultClearReward>();
            if(reward != null)
            {
                (reward as ResultClearReward).Set(
                    this.myCharacter,
                    this.reward.ObtainedGold,
                    this.reward.CharactersChange
                );
                return true;
            }

            reward = panel.GetComponent<ResultIterationReward>();
            if(reward != null)
            {
                var setting = Locator.Instance.Quest.GetIterationRewards(this.setting.questId);
                // Skipped when the quest has no repeat-clear rewards or the count is past the last
                // entry, e.g. entries at 1, 3 and 5 with count 6.
                if(setting.Length == 0 ||
                    setting.Last().iterationCount < this.reward.IterationCount) {
                        
                    return false;
                }

                (reward as ResultIterationReward).Set(
                    this.setting.questId,
                    setting,
                    this.reward.IterationCount
                );
                return true;
            }

            // Any other panel is always shown.
            return true;
        }

        /// <summary>
        /// The dialogs chain through their close callbacks: the mail notice, then the first-clear
        /// message, then the mission notice; each skipped step calls its continuation at once.
        /// </summary>
        private void ShowNotification()
        {
            // First play means cleared with a clear count of 1, and the dialog also needs the
            // quest to have a non-empty result message.
            var firstPlay = this.cleard && this.reward.IterationCount == 1;
            var includedPostSentItem = this.reward.IncludedPostSentItem;

            this.ShowSentPostNotification(includedPostSentItem, () =>
                this.ShowFirstPlayNotification(firstPlay, () =>
                    this.ShowMissionAchievedNotification()));
        }

        private void ShowSentPostNotification(bool includedPostSentItem, Action onClose)
        {
            if (!includedPostSentItem)
            {
                onClose();
                return;
            }

            var messageId = new MessageId("Msg_Common_5010");
            Controller.Instance.ShowTextDialog(messageId, () => onClose());
        }

        private void ShowFirstPlayNotification(bool firstPlay, Action onClose)
        {
            if (!firstPlay || String.IsNullOrEmpty(this.setting.resultMessageId.Value))
            {
                onClose();
                return;
            }
            Controller.Instance.ShowTextDialog(this.setting.resultMessageId, () => onClose());
        }

        private void ShowMissionAchievedNotification()
        {
            if (!this.reward.MissionAchieved) return;
            Controller.Instance.PopMissionAchiveNotice(0.5f);
        }

        /// <summary>
        /// These pass reactions from other players through to the party display.
        /// </summary>
        public void ShowNice(PlayerID playerId)
        {
            this.teamMember.ShowNice(playerId);
        }
        public void ShowStamp(PlayerID playerId, IconID stampId)
        {
            this.teamMember.ShowStamp(playerId, stampId);
        }
        public void LogoutCharacter(PlayerID playerId) {
            teamMember.LogoutCharacter(playerId);
        }
    }
}

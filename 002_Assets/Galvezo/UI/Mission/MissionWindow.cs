/*
 * Shows the player's missions in three tabbed scroll lists (daily, event, normal) and handles
 * claiming their rewards. On open it registers tab and button listeners, hides the non-selected
 * tabs and requests mission progress. The response is merged with each mission's settings into
 * MissionData entries. UpdateContentDisplay then rebuilds every tab's list and badge from
 * missionList. Claiming removes the entries from missionList before the reward request goes out.
 * When the reply arrives, the views are rebuilt and either a single-reward popup or a multi-reward
 * result dialog is shown, with any error message chosen by GetErrorMessageId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Api;
using Galvezo.Models.Player;
using SolteRex;
using Galvezo.Network.Rpc;
using Galvezo.UI.Post;
using UnityEngine;
using UnityEngine.UI;
using Galvezo.Utility;
using UnityEngine.Events;


namespace Galvezo.UI.Mission
{
    using Player = Galvezo.Models.Player.Player;
    public class MissionWindow : Window
    {
        static readonly MessageId completeMessage = new MessageId("Msg_Mission_0200");
        static readonly MessageId nothingMessage = new MessageId("Msg_Mission_0210");
        static readonly MessageId OutOfDateMultiMessage = new MessageId("Msg_Mission_0060");
        static readonly MessageId SentPostMessage = new MessageId("Msg_Mission_0170");
        static readonly MessageId InvalidMultiMessage = new MessageId("Msg_Mission_0180");

        [SerializeField]
        private MissionItem missionItemPrefab;

        [SerializeField]
        private Toggle dailyTab;
        [SerializeField]
        private Toggle eventTab;
        [SerializeField]
        private Toggle normalTab;

        [SerializeField]
        private ScrollRect dailyView;
        [SerializeField]
        private ScrollRect eventView;
        [SerializeField]
        private ScrollRect normalView;
        [SerializeField]
        private SyncText dailyBadgeLabel;
        [SerializeField]
        private SyncText eventBadgeLabel;
        [SerializeField]
        private SyncText normalBadgeLabel;
        [SerializeField]
        private Transform dailyBadgeParent;
        [SerializeField]
        private Transform eventBadgeParent;
        [SerializeField]
        private Transform normalBadgeParent;
        [SerializeField]
        private GameObject missionAbsentText;

        [SerializeField]
        private Button allReceiveButton;
        [SerializeField]
        private Button closeButton;

        private MissionChallengeLauncher missionChallengeLauncher;

        /// <summary>
        /// Per-mission row state built in UpdateMissionList from the server progress and the
        /// mission's settings; the view sorts, filters and badges from these fields.
        /// </summary>
        private class MissionData
        {
            public string misionId;
            public MissionType missionType;
            public MissionConditionSetting condition;
            public string premiseMissionId;
            public bool isCompleted;
            public bool isReceived;
            public RewardSetting reward;
            public DateTime? startAt;
            public DateTime? endAt;
            /// <summary>
            /// Progress clamped to endPointOfProgress so the row never shows more than the goal.
            /// </summary>
            public int endPointOfProgress;
            public int currentProgress;
        }

        /// <summary>
        /// The source for all three tabs; entries are removed as soon as their reward is requested,
        /// so a claimed mission disappears on the next rebuild.
        /// </summary>
        private List<MissionData> missionList = new List<MissionData>();

        /// <summary>
        /// Drives which tab the claim-all button acts on and which tab the empty-list text refers
        /// to.
        /// </summary>
        private MissionType selectedTabType;

        // ミッション取得リクエストに応答が入ってきたらセットする
        private bool isReady = false;

        /// <summary>
        /// Listeners are added here on each open, and the daily tab is the one left visible.
        /// </summary>
        public override void OnOpen()
        {
            missionChallengeLauncher = new MissionChallengeLauncher();

            // コールバック登録
            dailyTab.onValueChanged.AddListener((bool isSelected) =>
            {
                OnChangeTab(isSelected, MissionType.Daily);
            });
            eventTab.onValueChanged.AddListener((bool isSelected) =>
            {
                OnChangeTab(isSelected, MissionType.Event);
            });
            normalTab.onValueChanged.AddListener((bool isSelected) =>
            {
                OnChangeTab(isSelected, MissionType.Normal);
            });
            allReceiveButton.onClick.AddListener(SendAllReceiveRequest);

            closeButton.onClick.AddListener(CloseWindow);

            // ミッション進捗の取得
            var request = new GetMissionProgressesRequest();
            // The reply is asynchronous, so the lists stay empty until
            // OnRecieveGetMissionProgressesResult fills missionList.
            Requester.Send(request, OnRecieveGetMissionProgressesResult, OnRecieveGetMissionProgressesError);

            // 初期化処理
            selectedTabType = MissionType.Daily;
            this.PopupOpen(base.OnOpen);
            // Hides every tab view except the selected one by sending it a deselect; isReady is
            // still false here, so the empty-list text is not shown before data arrives.
            foreach (MissionType type in Enum.GetValues(typeof(MissionType)))
            {
                if (type != selectedTabType)
                {
                    this.OnChangeTab(false, type);
                }
            }
        }

        public override void OnClose()
        {
            this.PopupClose(base.OnClose);
        }

        public override bool OnBackKey()
        {
            PlayBackKeySe();
            CloseWindow();
            return true;
        }

        private void OnRecieveGetMissionProgressesResult(GetMissionProgressesResponse response)
        {
            this.UpdateMissionList(response.response.Missions);
        }

        private void OnRecieveGetMissionProgressesError(RpcErrorException expection)
        {
            // Only the error code is logged; missionList stays empty and isReady stays false.
            Debug.LogError(expection.Response.Content.Code);
        }

        /// <summary>
        /// Rebuilds missionList from scratch, so a repeated response replaces the old rows rather
        /// than appending to them.
        /// </summary>
        private void UpdateMissionList(List<Galvezo.Network.Rpc.Mission> missionDataList)
        {
            int completedCount = 0;
            missionList.Clear();

            foreach (Galvezo.Network.Rpc.Mission missionData in missionDataList)
            {
                MissionSetting setting = Locator.Instance.Mission.GetOrDefault(missionData.Id);
                var list = new MissionData
                {
                    misionId = setting.id,
                    missionType = setting.missionType,
                    condition = setting.condition,
                    premiseMissionId = setting.preconditionMissionId,
                    isCompleted = missionData.ProgressCount >= setting.condition.endPointOfProgress,
                    isReceived = false,
                    reward = setting.reward,
                    startAt = setting.startAt,
                    endAt = setting.endAt,
                    endPointOfProgress = setting.condition.endPointOfProgress,
                    currentProgress = Mathf.Min(missionData.ProgressCount, setting.condition.endPointOfProgress)
                };
                this.missionList.Add(list);
                if (list.isCompleted)
                {
                    ++completedCount;
                }
            }

            UpdateContentDisplay();

            // Runs after UpdateContentDisplay, so this count of completed missions is the value
            // left in the player model.
            Player.Instance.MissionAchievedCount.SetAchivedCount(completedCount);

            // Set last so that later tab switches may show the empty-list text only once real data
            // is present.
            isReady = true;
        }

        /// <summary>
        /// Clears and repopulates one tab's scroll content from dataList, then sets that tab's
        /// badge to its completed count. dataList is sorted in place, so callers pass a fresh
        /// filtered copy.
        /// </summary>
        private void UpdateMissionDisplay(ScrollRect view, List<MissionData> dataList, Transform badgeParent, SyncText badgeLabel)
        {
            // Destroy is deferred by Unity to the end of the frame, so old rows briefly coexist
            // with the new ones.
            foreach (Transform child in view.content)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }

            // 達成済み -> 未達成の順、同じ場合はID順にソート
            dataList.Sort(new Comparison<MissionData>((x, y) =>
            {
                // Completed rows come first because true compares greater than false. Example: x
                // completed and y not gives false.CompareTo(true) = -1, so x sorts ahead. Ties
                // fall back to the string order of the mission id.
                var compare = y.isCompleted.CompareTo(x.isCompleted);
                return compare != 0 ? compare : x.misionId.CompareTo(y.misionId);
            }));

            foreach (MissionData data in dataList)
            {
                var item = UnityEngine.Object.Instantiate<MissionItem>(this.missionItemPrefab);
                Transform itemTransform = item.transform;
                // Passing false keeps the prefab's local layout instead of preserving its world
                // position under the new parent.
                itemTransform.SetParent(view.content, false);

                // Stays null when the launcher has no challenge action for this condition; the
                // null is handed to the item as is.
                Action onSelectChallengeButton = null;
                if (missionChallengeLauncher.ChallengeFunctionExists(data.condition))
                {
                    onSelectChallengeButton = () =>
                    {
                        var challengeDialog = Controller.Instance.AddWindow<MissionChallengeDialog>(WindowType.MissionChallengeDialog, Layer.FrontBack);
                        // The confirm action closes the dialog and this window before launching
                        // the challenge.
                        challengeDialog.SetUp(data.misionId, () =>
                        {
                            challengeDialog.CloseWindow();
                            CloseWindow();
                            missionChallengeLauncher.ChallengeByCondition(data.condition);
                        });
                    };
                }
                
                item.SetUp(
                    data.misionId, 
                    data.currentProgress, 
                    data.endPointOfProgress, 
                    data.reward, 
                    data.endAt, 
                    onSelectChallengeButton,
                    () => {
                        // Skips the request if the mission is already gone from missionList, which
                        // happens once its reward has been requested. SendReceiveRewardRequest
                        // uses First and would throw on a missing id.
                        if (missionList.FirstOrDefault(i => i.misionId == data.misionId) == null)
                        {
                            return;
                        }
                    SendReceiveRewardRequest(new List<string>() { data.misionId });
                    }, (type, id, count) => this.OpenItemDetail(type, id, count)
                );
            }

            // The badge counts completed rows in this tab only and is hidden at zero.
            int completedCount = dataList.Count(i => i.isCompleted);
            badgeParent.gameObject.SetActive(completedCount > 0);
            badgeLabel.text = completedCount.ToString();
        }

        // #########################
        //  Network Functions
        // #########################

        // 一括受取リクエスト
        private void SendAllReceiveRequest()
        {
            // Only completed missions of the currently selected tab are claimed.
            var completedMissions = missionList.Where(x => x.missionType == selectedTabType && x.isCompleted);
            // ToList runs here, before SendReceiveRewardRequest starts removing from missionList,
            // so the lazy Where is not enumerated while the list changes.
            SendReceiveRewardRequest(completedMissions.Select(x => x.misionId).ToList());
        }
        

        // 報酬受け取りリクエスト
        private void SendReceiveRewardRequest(List<string> ids)
        {
            // Removal happens before the server replies, so the rows vanish on the next rebuild
            // whatever the outcome. Each id must be present or First throws.
            foreach(var id in ids)
            {
                missionList.Remove(missionList.First(x => x.misionId == id));
            }
            var request = new ReceiveMissionRewardsRequest()
            {
                MissionIds = ids
            };
            // No error callback is given.
            Requester.Send(request, OnRecieveMissionRewardRequestResult, null);
        }

        // 報酬受け取りリクエスト結果を受け取る
        private void OnRecieveMissionRewardRequestResult(ReceiveMissionRewardsResponse result)
        {
            // This query is lazy and is enumerated again by Count, First and Setup. Each reward id
            // is looked up in the mission settings.
            var receivedRewardSettings = result.response.ReceivedRewardIds.Select(x => Locator.Instance.Mission.GetOrDefault(x).reward);
            // 限界突破アイテムやMPがmissionなどの報酬リスト内にあった場合でもプレイヤー情報の更新が必要
            Player.Instance.BagInformation.Update();
            // Rebuilds the tabs from the already-reduced missionList.
            UpdateContentDisplay();
            // Exactly one reward gets the detailed popup; zero or several go to the result dialog.
            if (receivedRewardSettings.Count() == 1)
            {
                // ひとつだけの場合は詳細なPopup専用のウインドウを表示
                var reward = receivedRewardSettings.First();
                // The error message, if any, is shown only after the popup closes.
                Controller.Instance.OpenRecieveRewardPopup(reward.type, reward.id, reward.number, ()=> OpenErrorMessage(
                    result.response.AnotherErrorRewardsCount,
                    result.response.OutOfDateRewardsCount,
                    result.response.OverLimitRewardsCount));

            }
            else
            {
                // 複数報酬受注の場合は、報酬アイコンだけ受取リザルトウインドウを表示
                var dialog = Controller.Instance.AddWindow<ReceiveResult>(WindowType.ParcelReceive, Layer.FrontBack);
                dialog.SetMessage(completeMessage, nothingMessage);

                // Here the error message id is passed to the dialog and may be null when there is
                // no error count.
                dialog.Setup(receivedRewardSettings, GetErrorMessageId(
                    result.response.AnotherErrorRewardsCount,
                    result.response.OutOfDateRewardsCount,
                    result.response.OverLimitRewardsCount), () =>
                    {
                        
                    });
                
            }
            
        }

        /// <summary>
        /// Picks one message by fixed priority: out-of-date, then sentPostCount, then invalid.
        /// Example: invalid 2, out-of-date 0, sentPost 1 returns SentPostMessage. Null means
        /// nothing to report. The caller passes AnotherErrorRewardsCount as invalidCount and
        /// OverLimitRewardsCount as sentPostCount.
        /// </summary>
        private MessageId GetErrorMessageId(int invalidCount, int outOfDateCount, int sentPostCount)
        {
            if (outOfDateCount > 0)
            {
                return OutOfDateMultiMessage;
            }
            if (sentPostCount > 0)
            {
                return SentPostMessage;
            }
            if (invalidCount > 0)
            {
                return InvalidMultiMessage;
            }
            return null;
            
        }
        
        private void OpenErrorMessage( int invalidCount, int outOfDateCount, int sendPostCount)
        {
            var messageId = GetErrorMessageId(invalidCount, outOfDateCount, sendPostCount);
            if (messageId == null)
            {
                return;
            }
            Controller.Instance.ShowTextErrorDialog(messageId,null);
        }

        /// <summary>
        /// Rebuilds all three tabs from filtered copies of missionList, then refreshes the achieved
        /// count and the empty-list text for the selected tab.
        /// </summary>
        private void UpdateContentDisplay()
        {
            UpdateMissionDisplay(dailyView, missionList.Where(i => i.missionType == MissionType.Daily).ToList(), dailyBadgeParent, dailyBadgeLabel);
            UpdateMissionDisplay(eventView, missionList.Where(i => i.missionType == MissionType.Event).ToList(), eventBadgeParent, eventBadgeLabel);
            UpdateMissionDisplay(normalView, missionList.Where(i => i.missionType == MissionType.Normal).ToList(), normalBadgeParent, normalBadgeLabel);

            // isReceived is never set to true in this code, so this counts every completed mission
            // still in the list.
            Player.Instance.MissionAchievedCount.SetAchivedCount(missionList.Where(i => i.isCompleted && !i.isReceived).Count());

            missionAbsentText.SetActive(!missionList.Any(i => i.missionType == selectedTabType));
        }

        // タブが選択・解除されたときに呼ばれる
        private void OnChangeTab(bool isSelected, MissionType tabType)
        {
            // A MissionType outside these three leaves activeScroll null.
            ScrollRect activeScroll = null;
            switch (tabType)
            {
                case MissionType.Daily:
                    activeScroll = this.dailyView;
                    break;
                case MissionType.Event:
                    activeScroll = this.eventView;
                    break;
                case MissionType.Normal:
                    activeScroll = this.normalView;
                    break;
            }

            // Deselect events hide the tab's view, and select events show it.
            activeScroll.gameObject.SetActive(isSelected);

            if (isSelected)
            {
                
                // Uses tabType rather than selectedTabType because selectedTabType is updated only
                // on the next line.
                missionAbsentText.SetActive(!missionList.Any(i => i.missionType == tabType) && isReady);
                selectedTabType = tabType;
                
            }
        }

       

        /// <summary>
        /// アイテム詳細画面を表示するコールバック
        /// </summary>
        private void OpenItemDetail(RewardType type, RewardID id, int count)
        {
             Controller.Instance.OpenItemDetailWindow(type, id, count);
        }
    }
}

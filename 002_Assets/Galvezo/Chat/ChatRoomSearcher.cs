/*
 * Search window for chat groups, split into a recruitment tab and a talk tab. Set records the ids
 * of non-area groups the user already belongs to, then requests both categories with an empty
 * query. Results are filtered against those ids and cached per category, and only the recruitment
 * list is drawn at first. Ending an edit with text searches the current category again, and
 * switching tabs redraws from the cache. Picking a row opens a confirm dialog that sends a join
 * request and closes the window.
 */
using Galvezo.Network.Rpc;
using Galvezo.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Utility;
using SolteRex;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.Chat
{
    public class ChatRoomSearcher : ChatDialogWindowBase
    {
        /// <summary>
        /// 検索結果のルームを表示するプレハブ
        /// </summary>
        [SerializeField]
        private ChatRoomSearchItem roomItemPrefab;

        /// <summary>
        ///     ルーム名入力欄
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.InputField inputField;

        /// <summary>
        ///     初期化時に生成されたルームたちの配置を管理する
        /// </summary>
        [SerializeField]
        private ScrollRect scrollView;

        /// <summary>
        ///     募集タブ選択チェック
        /// </summary>
        [SerializeField]
        private Galvezo.UI.Toggle questTab;

        /// <summary>
        ///     チャットタブ選択チェック
        /// </summary>
        [SerializeField]
        private Galvezo.UI.Toggle chatTab;

        /// <summary>
        /// Shown when the drawn category has no groups.
        /// </summary>
        [SerializeField]
        private GameObject emptyLabel;

        private string recruitmentCategory;
        private string talkCategory;
        /// <summary>
        /// Category of the visible tab; it starts as recruitment in OnOpen and is the one searched
        /// when a query is typed.
        /// </summary>
        private string currentCategory;
        private ChatModel model;

        /// <summary>
        /// Latest filtered result per category string; a category with no answer yet draws as an
        /// empty list.
        /// </summary>
        private Dictionary<string, List<ChatGroup>> groupTemporary = new Dictionary<string, List<ChatGroup>>();

        private List<ChatRoomSearchItem> itemList = new List<ChatRoomSearchItem>();

        /// <summary>
        /// Ids of joined groups other than area rooms; they are removed from every search result.
        /// </summary>
        private List<int> exclusionList = new List<int>();

        public override void OnOpen()
        {
            base.OnOpen();
            // An empty query at end of editing does nothing, so clearing the field keeps the
            // previous results.
            inputField.onEndEdit.AddListener(text =>
            {
                if (string.IsNullOrEmpty(text))
                {
                    return;
                }

                SendGroupSearch(currentCategory, text, UpdateList);
            });

            recruitmentCategory = currentCategory = ChatController.groupCategoryRecruitment;
            talkCategory = ChatController.groupCategoryTalk;

            // Each toggle calls ChangeCategory on any value change, on or off, and ChangeCategory
            // ignores a call for the category already current.
            questTab.onValueChanged.AddListener(_ =>
            {
                ChangeCategory(recruitmentCategory);
            });
            
            chatTab.onValueChanged.AddListener(_ =>
            {
                ChangeCategory(talkCategory);
            });

            chatTab.isOn = false;
            questTab.isOn = true;
        }

        public override void OnClose()
        {
            // Handlers are detached before closing so items no longer call back into this window.
            itemList.ForEach(x =>x.onClick -= OnSelectRoom);
            base.OnClose();
        }

        public override bool OnBackKey()
        {
            PlayBackKeySe();
            CloseWindow();
            return true;
        }

        public void Set(ChatModel model)
        {
            this.model = model;
            exclusionList = model.AllAttachedGroup.Where(x => x.Type != RoomType.Area).Select(x => x.Group.Id.Value).ToList();
            // Only the recruitment answer redraws the list; the talk answer just fills the cache
            // for a later tab switch.
            SendGroupSearch(recruitmentCategory, string.Empty, UpdateList);
            SendGroupSearch(talkCategory, string.Empty, a => {});
        }

        private void ChangeCategory(string category)
        {
            if (currentCategory == category)
                return;

            currentCategory = category;
            // Moving the selected tab's parent to the last sibling makes it render above the other
            // tab.
            var target = currentCategory == recruitmentCategory ? questTab.transform.parent : chatTab.transform.parent;
            target.transform.SetAsLastSibling();
            UpdateList(currentCategory);
        }

        /// <summary>
        /// ルームリストを更新する
        /// </summary>
        private void UpdateList(string category)
        {
            List<ChatGroup> res;
            if (!groupTemporary.TryGetValue(category, out res))
            {
                res = new List<ChatGroup>();
            }
            AddRange(res);
        }

        /// <summary>
        /// アイテムを追加
        /// </summary>
        private void AddRange(List<ChatGroup> groups)
        {
            // Old items are unsubscribed and destroyed before new ones are created, so the list
            // shows one category's groups at a time.
            emptyLabel.SetActive(!groups.Any());
            itemList.ForEach(x => {x.onClick -= OnSelectRoom; Destroy(x.gameObject); });
            itemList.Clear();
            groups.ForEach(x =>
            {
                var item = Instantiate(roomItemPrefab, scrollView.content);
                item.Set(x);
                item.onClick += OnSelectRoom;
                itemList.Add(item);
            });
        }

        /// <summary>
        /// ルームリストの問い合わせを行う
        /// </summary>
        private void SendGroupSearch(string category, string key, Action<string> onFinish)
        {
            var req = new SearchChatGroupRequest
            {
                Category = category,
                Query = key
            };
            Api.Requester.Send<SearchChatGroupResponse>(req, res =>
            {
                // For example, results with ids 3, 5 and 8 and an exclusion list of [5] leave 3
                // and 8. The filtered list replaces any earlier cache entry for that category
                // before onFinish runs.
                var groups = res.response.ChatGroups
                    .Where(x => !exclusionList.Any(y => x.Id.Value == y))
                    .ToList();
                groupTemporary[category] = groups;
                onFinish(category);
            }, e =>
            {
                // Failures are only logged by response code, and the cache and list stay as they
                // were.
                if (e != null)
                {
                    var ex = e;
                    Debug.LogError(ex.Response.Content.Code);
                }
            }, true);
        }

        /// <summary>
        /// ルーム選択用のチェック
        /// </summary>
        private void OnSelectRoom(ChatGroup group)
        {
            var dialog = Controller.Instance.AddWindow<ChatCommonConfirm>(WindowType.ChatCommonConfirm, Layer.FrontBack, true, true);
            dialog.SetDialog(
                group.Name,
                new MessageId("Msg_Chat_0180"),
                new MessageId("Msg_Chat_0190"),
                new MessageId("Msg_Common_1130"),
                () =>
                {
                    // Confirming sends a join for the chosen group id and then closes the search
                    // window.
                    model.SendJoinRequest(new JoinChatGroupRequest
                    {
                        ChatGroupId = group.Id.Value
                    });
                    CloseWindow();
                }
            );
        }
    }
}

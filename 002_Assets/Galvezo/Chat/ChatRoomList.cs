/*
 * Room selection window that lists every group attached to the chat model, with the current room
 * first and highlighted. Its buttons open the search, create and settings windows. Set can be
 * called repeatedly: it destroys the previous items, rebuilds them and refreshes an open settings
 * window. If the model has recorded kicked rooms, Set also shows them in a notice dialog and
 * empties that list. Selecting a row re-highlights all items by address and forwards the address
 * to the onChangeGroup callback given to Set.
 */
using UnityEngine.UI;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.UI;
using SolteRex;

namespace Galvezo.Chat
{
    /// <summary>
    ///     チャット画面のルーム選択ダイアログ
    /// </summary>
    public class ChatRoomList : ChatDialogWindowBase
    {
        /// <summary>
        ///     初期化時に生成されたルームたちの配置を管理する
        /// </summary>
        [SerializeField]
        private ScrollRect scrollView;

        /// <summary>
        ///     グループの表示を行うプレハブ
        /// </summary>
        [SerializeField]
        private ChatRoomItem roomItemPrefab;

        /// <summary>
        /// Supplied by Set and invoked from OnSelectChatGroup, so Set must run before any row is
        /// clicked.
        /// </summary>
        private Action<string> onChangeGroup;

        private ChatModel model;

        /// <summary>
        ///　表示しているルーム群
        /// </summary>
        private List<ChatRoomItem> instantItems = new List<ChatRoomItem>();

        /// <summary>
        ///　ルーム設定画面
        /// </summary>
        private ChatRoomSetting roomSetting;

        public override void OnOpen()
        {
            base.OnOpen();
            // The buttons are found by the child names group_search and button_add, so the prefab
            // must keep those names.
            transform.Find("group_search").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OpenChatRoomSearch);
            transform.Find("button_add").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OpenChatRoomCreator);
        }

        public override bool OnBackKey()
        {
            PlayBackKeySe();
            CloseWindow();
            return true;
        }

        /// <summary>
        /// データに紐づく内容を表示する
        /// </summary>
        public void Set(ChatModel model, Action<string> onChangeGroup)
        {
            this.model = model;
            this.onChangeGroup = onChangeGroup;

            // Old rows are destroyed before rebuilding so repeated Set calls do not stack items.
            instantItems.ForEach(x => Destroy(x.gameObject));
            instantItems.Clear();
            
            // Ordering by a bool descending puts the room matching CurrentRoomAddress first. The
            // rest keep their original order because OrderByDescending is stable.
            var sorted = model.AllAttachedGroup
                              .OrderByDescending(x => x.Group.RoomAddress == model.CurrentRoomAddress)
                              .ToList();

            // ルーム項目を生成し、現在のルームを選択状態にする
            sorted.ForEach(x => AddGroup().Set(x, x.Group.RoomAddress == model.CurrentRoomAddress, OnSelectChatGroup, OpenChatConfig));

            scrollView.verticalScrollbar.value = 0;
            
            if (roomSetting != null)
            {
                // 設定画面を開きっぱなしだった場合の更新処理
                roomSetting.Set(model);
            }
            
            if (!model.KickedList.Any())
                return;

            // 蹴られたルームがあれば通知する
            var kickedList = string.Empty;
            // Each kicked entry is prefixed with a newline, e.g. [a, b] gives "\na\nb", and the
            // list is cleared so each kick is announced once.
            model.KickedList.ForEach(x =>kickedList += "\n"+x);
            model.KickedList.Clear();
            var notice = Controller.Instance.AddWindow<ChatNoticeDialog>(WindowType.ChatNoticeDialog,
                Layer.FrontBack, true);
            notice.SetDialog(kickedList, new MessageId("Msg_Chat_0040"), new MessageId("Msg_Common_1010"));
        }

        /// <summary>
        /// グループを追加し、最底部に配置する
        /// </summary>
        private ChatRoomItem AddGroup()
        {
            var item = Instantiate(roomItemPrefab);
            // Passing false keeps the prefab's local layout values under the scroll content.
            item.transform.SetParent(scrollView.content, false);
            instantItems.Add(item);
            return item;
        }

        /// <summary>
        /// グループ変更を通知し、表示状態を変更する
        /// </summary>
        private void OnSelectChatGroup(string roomUrl)
        {
            // Only the item whose RoomAddress matches the selected one enters config mode; all
            // others return to normal.
            instantItems.ForEach(y => y.ChangeConfigMode(roomUrl == y.RoomAddress));
            onChangeGroup(roomUrl);
        }

        /// <summary>
        /// チャットルーム検索画面を開く
        /// </summary>
        public void OpenChatRoomSearch()
        {
            Controller.Instance.AddWindow<ChatRoomSearcher>(WindowType.ChatRoomSearch, Layer.FrontBack, true).Set(model);
        }

        /// <summary>
        /// グループを作る用のWindowを開く
        /// </summary>
        private void OpenChatRoomCreator()
        {
            Controller.Instance.AddWindow<ChatRoomCreate>(WindowType.ChatRoomCreate, Layer.FrontBack, true).InitializeCreate(model);
        }

        /// <summary>
        /// 設定ボタンが押された際に呼ぶ用
        /// </summary>
        private void OpenChatConfig(ChatGroupInformation info)
        {
            // The reference is kept so a later Set call can refresh this settings window with the
            // new model state.
            roomSetting = Controller.Instance.AddWindow<ChatRoomSetting>(WindowType.ChatRoomSetting, Layer.FrontBack, true);
            roomSetting.Set(model);
        }
    }
}

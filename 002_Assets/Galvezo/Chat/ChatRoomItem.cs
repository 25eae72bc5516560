/*
 * Displays one row in the room list: title, formatted group id, a type icon, an unread badge and a
 * selected/config state. Set copies the room data into the widgets, maps the room type to an icon
 * sprite index and registers click handlers. Those handlers report the room address, or the full
 * info for the settings button, back to the owner. ChangeConfigMode switches the background
 * sprite, the button sprite state and the settings button visibility together. The list calls it
 * on every item when the selection changes.
 */
using System;
using System.Collections.Generic;
using Galvezo.Network.Rpc;
using Galvezo.UI;
using Galvezo.Utility;
using UnityEngine;
using UnityEngine.UI;


namespace Galvezo.Chat
{
    /// <summary>
    /// ルーム一覧で表示される個々のルームを表示・制御する
    /// </summary>
    public class ChatRoomItem : MonoBehaviour
    {
        /// <summary>
        /// Roomのタイトル
        /// </summary>
        [SerializeField]
        private Text roomTitle;

        /// <summary>
        /// グループ用のID表示
        /// </summary>
        [SerializeField]
        private SyncText roomId;

        /// <summary>
        /// ボタンの画面色情報
        /// 0が未表示の時で1が表示の時
        /// </summary>
        [SerializeField]
        private MultiSpriteImage background;

        /// <summary>
        /// ボタンのSpriteState覚えてる奴
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Button button;
        
        /// <summary>
        /// 設定ボタンのGameObject
        /// </summary>
        [SerializeField]
        private GameObject configButton;

        /// <summary>
        /// ルーム種別のアイコン表示
        /// </summary>
        [SerializeField]
        private MultiSpriteImage icon;

        /// <summary>
        /// ルームに加入しているときのバッチ
        /// </summary>
        [SerializeField]
        private GameObject joinedBadge;

        /// <summary>
        /// ルームをKickされていたときのバッチ
        /// </summary>
        [SerializeField]
        private GameObject kickedBadge;

        /// <summary>
        /// 未読メッセージがあるときのバッジ
        /// </summary>
        [SerializeField]
        private GameObject unreadBadge;

        /// <summary>
        /// 未読メッセージの表示テキスト
        /// </summary>
        [SerializeField]
        private SyncText unreadText;

        /// <summary>
        /// 所属する部屋に応じたボタンの表示に利用する情報
        /// 0が未表示で1が表示状態
        /// </summary>
        [SerializeField]
        private List<SpriteState> spriteStates = new List<SpriteState>();

        /// <summary>
        /// メッセージのやり取りを行うルームのURL
        /// </summary>
        public string RoomAddress { get; private set; }

        /// <summary>
        /// ルーム一覧パネルで表示するRoom情報を渡す
        /// </summary>
        public void Set(ChatGroupInformation info, bool config, Action<string> onSelect, Action<ChatGroupInformation> onSelectConfig)
        {
            // RoomAddress is kept so the owning list can later match items against a selected
            // room.
            RoomAddress = info.Group.RoomAddress;
            roomTitle.text = info.Group.Name;
            int type;
            // Area rooms use sprite 1, Group rooms sprite 2, and every other type, including
            // Direct, sprite 0.
            switch (info.Type)
            {
                case RoomType.Area:
                    type = 1;
                    break;
                case RoomType.Group:
                    type = 2;
                    break;
                default:
                    type = 0;
                    break;
            }
            icon.ChangeSprite(type);
            ChangeConfigMode(config);
            roomId.SyncFormat(new SolteRex.MessageId("Msg_Chat_0090"), info.Group.Id);
            // Children of the title object are shown only for Direct and Group rooms and hidden
            // for all other types.
            var isGroup = (info.Type == RoomType.Direct || info.Type == RoomType.Group);
            foreach (Transform child in roomTitle.transform) child.gameObject.SetActive(isGroup);

            // Clicking the row hides the unread badge before reporting the room address; the
            // unread count text is left unchanged.
            GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
            {
                unreadBadge.SetActive(false);
                onSelect(info.Group.RoomAddress);
            });
            configButton.GetComponent<Galvezo.UI.Button>().onClick.AddListener(() => onSelectConfig(info));

            // The badge shows only for a positive count, while the text is always set; e.g. count
            // 0 hides the badge with text "0".
            unreadBadge.SetActive(info.UnreadCount > 0);
            unreadText.text = info.UnreadCount.ToString();
        }
        
        /// <summary>
        /// 表示内容を変更する
        /// </summary>
        public void ChangeConfigMode(bool config)
        {
            // Index 0 is the normal state and 1 the selected/config state, so spriteStates needs
            // at least two entries.
            var mode = config ? 1 : 0;
            background.ChangeSprite(mode);
            button.spriteState = spriteStates[mode];
            configButton.gameObject.SetActive(config);
        }
    }
}

using System;
using UnityEngine;
using UnityEngine.UI;
using Galvezo.Utility;
using Galvezo.UI;
using Galvezo.Network.Rpc;
using SolteRex;


namespace Galvezo.Chat
{
    using Button = UnityEngine.UI.Button;
    //フレンド情報ウィンドウ
    public class ChatMemberInformation : ChatDialogWindowBase
    {
        [SerializeField]
        Text playerName;

        int playerId;

        ChatModel model;

        Action onKicked;
        

        public ChatMemberInformation()
            : base() { }

        public override bool OnBackKey()
        {
            PlayBackKeySe();
            CloseWindow();
            return true;
        }

        public void Set(int playerId, string playerName, ChatModel model, Action<int> openFriendCard, Action onKicked)
        {
            this.playerId = playerId;
            this.playerName.text = playerName;
            this.model = model;
            this.onKicked = onKicked;

            transform.Find("Panel/button_info").GetComponent<Button>().onClick.AddListener(() =>
            {
                openFriendCard(playerId);
            });

            transform.Find("Panel/button_transfer").GetComponent<Button>().onClick.AddListener(OnClickTransferLeader);
            transform.Find("Panel/button_kick").GetComponent<Button>().onClick.AddListener(() =>
            {
                OnClickKick();
            });
        }

        void OnClickTransferLeader()
        {
            var dialog = SingletonMonoBehaviour<Controller>.Instance.AddWindow<Chat.ChatCommonConfirm>(WindowType.ChatCommonConfirm, Layer.FrontBack);
            dialog.SetDialog(
                playerName.text,
                new MessageId("Msg_Chat_0100"),
                new MessageId("Msg_Chat_0110"),
                new MessageId("Msg_Common_1130"),
                () =>
                {
                    model.SendChangeLeaderRequest(new ChangeChatLeaderRequest { ChatGroupId = model.CurrentInformation.Group.Id.Value, NextLeaderId = playerId });
                    CloseWindow();
                    SingletonMonoBehaviour<Controller>.Instance.CloseWindow(Layer.FrontBack);
                });
        }

        void OnClickKick()
        {
            var dialog = SingletonMonoBehaviour<Controller>.Instance.AddWindow<Chat.ChatCommonConfirm>(WindowType.ChatCommonConfirmNegative, Layer.FrontBack);
            dialog.SetDialog(
                playerName.text,
                new MessageId("Msg_Chat_0120"),
                new MessageId("Msg_Chat_0130"),
                new MessageId("Msg_Common_1130"),
                () =>
                {
                    model.SendKickRequest(new KickUserFromChatGroupRequest { ChatGroupId = model.CurrentInformation.Group.Id.Value, PlayerId = playerId });
                    onKicked();
                    CloseWindow();
                    SingletonMonoBehaviour<Controller>.Instance.CloseWindow(Layer.FrontBack);
                });
        }
    }
}

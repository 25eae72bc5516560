using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galvezo.Models.Player;
using Galvezo.Utility;
using Galvezo.UI;
using Galvezo.Api;
using Galvezo.Network.Rpc;
using SolteRex;


namespace Galvezo.Chat
{
    //追加メンバー選択ウィンドウ
    //子: ChatMemberAddItem
    public class ChatMemberAddList : ChatDialogWindowBase
    {
        [SerializeField]
        Text roomName;

        [SerializeField]
        UnityEngine.UI.InputField inputField;

        [SerializeField]
        ScrollRect scrollView;

        List<ChatMemberAddItem> memberItems = new List<ChatMemberAddItem>();

        ChatModel model;
        ChatMemberAddItem memberItemPrefab;

        public ChatMemberAddList()
            : base() { }

        public override void OnOpen()
        {
            base.OnOpen();
            memberItemPrefab = scrollView.content.Find("Item").GetComponent<ChatMemberAddItem>();
            memberItemPrefab.gameObject.SetActive(false);
        }

        public override bool OnBackKey()
        {
            PlayBackKeySe();
            CloseWindow();
            return true;
        }

        public void InitializeMemberAdd(ChatModel model)
        {
            this.model = model;
            roomName.text = model.CurrentInformation.Group.Name;

            transform.Find("button_departure").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(SendAddMembers);
            inputField.onEndEdit.AddListener(SendFindPlayer);
        }

        ChatMemberAddItem AddItem()
        {
            var item = Instantiate(memberItemPrefab, scrollView.content);
            item.gameObject.SetActive(true);
            memberItems.Add(item);
            return item;
        }

        void ClearItem()
        {
            memberItems.ForEach( x => { Destroy(x.gameObject); });
            memberItems.Clear();
        }

        void SendFindPlayer(string input)
        {
            inputField.text = string.Empty;
            if (Models.Player.Player.Instance.AccountCode == input || string.IsNullOrEmpty(input)) return;

            Requester.Send(
                new FindPlayerRequest { AccountCode = input },
                OnRecvFindPlayer,
                OnRecvError);
        }

        void OnRecvFindPlayer(FindPlayerResponse res)
        {
            ClearItem();
            AddItem().Set(res.response.Player.Id, res.response.Player.Name, false, res.response.Player.AccountCode, (int a, string b) => { });
        }

        void SendAddMembers()
        {
            if (!memberItems.Any(x => x.Selected)) return;

            var request = new InviteChatGroupRequest
            {
                ChatGroupId = model.CurrentInformation.Group.Id.Value,
                PlayerIds = memberItems.Where(x => x.Selected).Select(x => x.Id).ToList()
            };

            Requester.Send(
                request,
                OnRecvInviteChatGroupResponce,
                OnRecvError);

            ClearItem();
        }

        void OnRecvInviteChatGroupResponce(InviteChatGroupResponse res)
        {
            if (res.response.RejectedPlayerIds.Count == 0) return;

            var request = new GetPlayerDetailRequest();
            request.PlayerId = res.response.RejectedPlayerIds[0];

            Requester.Send(
                request,
                (responce) =>
                {
                    var dialog = SingletonMonoBehaviour<Controller>.Instance.AddWindow<Chat.ChatNoticeDialog>(WindowType.ChatNoticeDialog, Layer.FrontBack);
                    dialog.SetDialog(
                        responce.response.PlayerDetail.Name,
                        new MessageId("Msg_Chat_0050"),
                        new MessageId("Msg_Common_1010"));
                });
        }

        void OnRecvError(RpcErrorException e)
        {
            Debug.Log(e.Response.Content.Code);
        }
    }
}

/*
 * Popup that shows one parcel's subject and message and, when the parcel carries a gift, the item
 * name, count, icon and a receive button. Pressing receive sends a ReceiveParcelRequest. On
 * success a dialog is shown, and closing it also closes this window; the received id is reported
 * through the callback set by RegistOnReceived. On failure an error dialog is shown, and closing
 * it likewise closes the window.
 */
using Galvezo.Api;
using Galvezo.Generic;
using Galvezo.Network.Rpc;
using Galvezo.Icon;
using SolteRex;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Galvezo.UI.Post
{
    public class ParcelDetail : Window
    {
        [SerializeField] Transform itemRoot;
        [SerializeField] SyncText itemName;
        [SerializeField] SyncText itemQuantity;
        [SerializeField] RewardIcon rewardIcon;
        [SerializeField] SyncText subject;
        [SerializeField] SyncText message;
        [SerializeField] Button receiveButton;
        [SerializeField] Button closeButton;

        static readonly MessageId countFormat = new MessageId("Msg_Post_0200");

        UnityAction<string> onReceived;

        void Awake()
        {
            // The close button is optional, and when present it routes to OnBackKey.
            if (closeButton)
            {
                closeButton.onClick.AddListener(() => OnBackKey());
            }
        }

        public void SetupWindow(Parcel data)
        {
            subject.text = data.Subject;
            message.text = data.Message;
            itemRoot.gameObject.SetActive(data.Gift != null);
            receiveButton.gameObject.SetActive(data.Gift != null);

            // Parcels without a gift stop here, with the item area and the receive button left
            // hidden.
            if (data.Gift == null)
            {
                return;
            }

            itemQuantity.SyncFormat(countFormat, data.Gift.Count);

            var giftType = Deserializer.ToRewardType(data.Gift.Type);
            itemName.SyncItemName(giftType, data.Gift.Id);

            // Long-tapping the icon opens the item detail window for the gift's type, id and
            // count.
            rewardIcon.OnLongTap += OpenItemDetail;
            rewardIcon.Set(data.Gift);

            // An already received parcel keeps its button visible but disabled, and no click
            // listener is added.
            if (data.Received)
            {
                receiveButton.interactable = false;
            }
            else
            {
                receiveButton.onClick.AddListener(() => RequestToReceiveParcel(data.Id));
            }
        }

        public void RegistOnReceived(UnityAction<string> call)
        {
            onReceived = call;
        }

        void RequestToReceiveParcel(string id)
        {
            var request = new ReceiveParcelRequest { Id = id };
            Requester.Send(request, OnReceiveResult, OnReceiveError);
        }

        void OnReceiveResult(ReceiveParcelResponse data)
        {
            Controller.Instance.ShowTextDialog(new MessageId("Msg_Post_0100"), () => OnBackKey());

            // onReceived is optional, and it gets the id from the response rather than the id that
            // was requested.
            if (onReceived != null)
            {
                onReceived(data.response.Result.Id);
            }
        }

        void OnReceiveError(RpcErrorException e)
        {
            Controller.Instance.ShowTextErrorDialog(new MessageId("Msg_Post_0090"), () => OnBackKey());
        }

        void OpenItemDetail(RewardType type, RewardID id, int count)
        {
            Controller.Instance.OpenItemDetailWindow(type, id, count);
        }

        public override void OnOpen()
        {
            this.PopupOpen(base.OnOpen);
        }

        public override void OnClose()
        {
            this.PopupClose(base.OnClose);
        }

        public override bool OnBackKey()
        {
            // Shared by the close button and both result dialogs; it plays the back sound and
            // closes this window.
            PlayBackKeySe();
            CloseWindow();
            return true;
        }
    }
}

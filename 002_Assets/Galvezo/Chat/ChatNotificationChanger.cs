/*
 * Shows a pair of on/off toggles seeded from the chat model's current notification flag. When
 * confirm is pressed, it reports the chosen value to the caller's callback only if the value
 * differs from the model, then closes the window. The back key closes it without reporting
 * anything.
 */
using System;
using Galvezo.Models.Player;
using Galvezo.Network.Rpc;
using Galvezo.Utility;
using Galvezo.UI;

namespace Galvezo.Chat
{
    public class ChatNotificationChanger : ChatDialogWindowBase
    {
        /// <summary>
        /// 通知する
        /// </summary>
        [UnityEngine.SerializeField]
        private Toggle activeToggle;

        /// <summary>
        /// 通知しない
        /// </summary>
        [UnityEngine.SerializeField]
        private Toggle inactiveToggle;

        ///　確定ボタン
        [UnityEngine.SerializeField]
        private Button confirmButton;

        public override bool OnBackKey()
        {
            PlayBackKeySe();
            CloseWindow();
            return true;
        }
        
        public void Set(ChatModel model, Action<bool> onChangeNotify)
        {
            activeToggle.isOn = model.CurrentInformation.Notification;
            inactiveToggle.isOn = !model.CurrentInformation.Notification;
            confirmButton.onClick.AddListener(()=>
            {
                // The comparison uses the model's value at click time, so confirming without a
                // change skips the callback; e.g. flag true with the active toggle still on gives
                // no call.
                if(activeToggle.isOn != model.CurrentInformation.Notification)
                    onChangeNotify(activeToggle.isOn);
                CloseWindow();
            });
        }
    }
}

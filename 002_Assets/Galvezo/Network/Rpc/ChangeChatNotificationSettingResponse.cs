/*
 * Reply to a notification-setting change. Its data class declares no fields, so nothing is read
 * back.
 */
using MsgPack;

namespace Galvezo.Network.Rpc {
    public class ChangeChatNotificationSettingResponseData {
    }

    public class ChangeChatNotificationSettingResponse {
        [Galvezo.Network.MsgPack.SerializeInfo("response")]
        public ChangeChatNotificationSettingResponseData response { get; set; }
    }
}

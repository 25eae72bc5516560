/*
 * Reply to a chat group privacy change, giving the resulting ChatGroup inside the single
 * "response" entry.
 */
using MsgPack;

namespace Galvezo.Network.Rpc {
    public class ChangeChatGroupPrivateSettingResponseData {
        [Galvezo.Network.MsgPack.SerializeInfo("ChatGroup")]
        public ChatGroup ChatGroup { get; set; }
    }

    public class ChangeChatGroupPrivateSettingResponse {
        [Galvezo.Network.MsgPack.SerializeInfo("response")]
        public ChangeChatGroupPrivateSettingResponseData response { get; set; }
    }
}

/*
 * Reply to a chat rename, carrying the resulting ChatGroup under the single "response" entry.
 */
using MsgPack;

namespace Galvezo.Network.Rpc {
    public class ChangeChatNameResponseData {
        [Galvezo.Network.MsgPack.SerializeInfo("ChatGroup")]
        public ChatGroup ChatGroup { get; set; }
    }

    public class ChangeChatNameResponse {
        [Galvezo.Network.MsgPack.SerializeInfo("response")]
        public ChangeChatNameResponseData response { get; set; }
    }
}

/*
 * Reply to a chat leader change, carrying the resulting ChatGroup under the single "response"
 * entry.
 */
using MsgPack;

namespace Galvezo.Network.Rpc {
    public class ChangeChatLeaderResponseData {
        [Galvezo.Network.MsgPack.SerializeInfo("ChatGroup")]
        public ChatGroup ChatGroup { get; set; }
    }

    public class ChangeChatLeaderResponse {
        [Galvezo.Network.MsgPack.SerializeInfo("response")]
        public ChangeChatLeaderResponseData response { get; set; }
    }
}

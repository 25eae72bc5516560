/*
 * Reply to a chat group creation, carrying the new ChatGroup under the single "response" entry.
 */
using MsgPack;

namespace Galvezo.Network.Rpc {
    public class CreateChatGroupResponseData {
        [Galvezo.Network.MsgPack.SerializeInfo("ChatGroup")]
        public ChatGroup ChatGroup { get; set; }
    }

    public class CreateChatGroupResponse {
        [Galvezo.Network.MsgPack.SerializeInfo("response")]
        public CreateChatGroupResponseData response { get; set; }
    }
}

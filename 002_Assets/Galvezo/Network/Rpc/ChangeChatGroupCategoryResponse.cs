/*
 * Reply to a chat group category change, giving the resulting ChatGroup inside the single
 * "response" entry.
 */
using MsgPack;

namespace Galvezo.Network.Rpc {
    public class ChangeChatGroupCategoryResponseData {
        [Galvezo.Network.MsgPack.SerializeInfo("ChatGroup")]
        public ChatGroup ChatGroup { get; set; }
    }

    public class ChangeChatGroupCategoryResponse {
        [Galvezo.Network.MsgPack.SerializeInfo("response")]
        public ChangeChatGroupCategoryResponseData response { get; set; }
    }
}

/*
 * Posts a chat group id to "/join_chat_group". The reply returns the resulting ChatGroup under the
 * "response" key.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
    public class JoinChatGroupRequest : WebAPIRequest<JoinChatGroupResponse>
    {
        [SerializeInfo("ChatGroupId")]
        public int ChatGroupId { get; set; }

        public override string Uri => "/join_chat_group";

        public override HTTPMethod Method => HTTPMethod.Post;

        public override byte[] Serialized => MsgPackSerializer.Serialize(this);
    }

    public class JoinChatGroupResponseData
    {
        [SerializeInfo("ChatGroup")]
        public ChatGroup ChatGroup { get; set; }
    }
    public class JoinChatGroupResponse
    {
        [SerializeInfo("response")]
        public JoinChatGroupResponseData response { get; set; }
    }
}

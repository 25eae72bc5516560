/*
 * Posts a chat group id to "/leave_chat_group". The reply returns a ChatGroup list under
 * "response".
 */
using System.Collections.Generic;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
    public class LeaveChatGroupRequest : WebAPIRequest<LeaveChatGroupResponse>
    {
        [SerializeInfo("ChatGroupId")]
        public int ChatGroupId { get; set; }

        public override string Uri => "/leave_chat_group";

        public override HTTPMethod Method => HTTPMethod.Post;

        public override byte[] Serialized => MsgPackSerializer.Serialize(this);
    }

    public class LeaveChatGroupResponseData
    {
        /// <summary>
        /// This is a list of groups rather than only the group that was left.
        /// </summary>
        [SerializeInfo("ChatGroups")]
        public List<ChatGroup> ChatGroups { get; set; }
    }
    public class LeaveChatGroupResponse
    {
        [SerializeInfo("response")]
        public LeaveChatGroupResponseData response { get; set; }
    }
}

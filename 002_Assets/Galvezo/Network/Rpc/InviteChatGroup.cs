/*
 * Posts a list of player ids and a chat group id to "/invite_chat_group". The reply gives back the
 * ids that were rejected.
 */
using System.Collections.Generic;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
    public class InviteChatGroupRequest : WebAPIRequest<InviteChatGroupResponse>
    {
        [SerializeInfo("PlayerIds")]
        public List<int> PlayerIds { get; set; }
        [SerializeInfo("ChatGroupId")]
        public int ChatGroupId { get; set; }

        public override string Uri => "/invite_chat_group";

        public override HTTPMethod Method => HTTPMethod.Post;

        public override byte[] Serialized => MsgPackSerializer.Serialize(this);
    }

    public class InviteChatGroupResponseData
    {
        /// <summary>
        /// This holds a list of the PlayerIds that were sent. Any id that is not listed here was
        /// not rejected.
        /// </summary>
        [SerializeInfo("RejectedPlayerIds")]
        public List<int> RejectedPlayerIds { get; set; }
    }
    public class InviteChatGroupResponse
    {
        [SerializeInfo("response")]
        public InviteChatGroupResponseData response { get; set; }
    }
}

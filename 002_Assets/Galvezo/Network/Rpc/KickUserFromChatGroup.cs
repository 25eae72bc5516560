/*
 * Posts a chat group id and a player id to "/kick_user_from_chat_group". The reply lists the
 * players still taking part.
 */
using System.Collections.Generic;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
    public class KickUserFromChatGroupRequest : WebAPIRequest<KickUserFromChatGroupResponse>
    {
        [SerializeInfo("ChatGroupId")]
        public int ChatGroupId { get; set; }
        [SerializeInfo("PlayerId")]
        public int PlayerId { get; set; }

        public override string Uri => "/kick_user_from_chat_group";

        public override HTTPMethod Method => HTTPMethod.Post;

        public override byte[] Serialized => MsgPackSerializer.Serialize(this);
    }

    public class KickUserFromChatGroupResponseData
    {
        /// <summary>
        /// This is the participant list returned after the kick. The caller can use it to replace
        /// local state instead of removing the player itself.
        /// </summary>
        [SerializeInfo("ParticipatingPlayers")]
        public List<Player> ParticipatingPlayers { get; set; }
    }
    public class KickUserFromChatGroupResponse
    {
        [SerializeInfo("response")]
        public KickUserFromChatGroupResponseData response { get; set; }
    }
}

/*
 * Posts the id of the player to be kicked to "/kick_member_from_guild" and gets back an empty
 * payload under "response".
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
    public class KickMemberFromGuildRequest : WebAPIRequest<KickMemberFromGuildResponse>
    {
        [SerializeInfo("KickedPlayerId")]
        public int KickedPlayerId { get; set; }

        public override string Uri => "/kick_member_from_guild";

        public override HTTPMethod Method => HTTPMethod.Post;

        public override byte[] Serialized => MsgPackSerializer.Serialize(this);
    }

    /// <summary>
    /// Declares no members, so the reply gives no updated member list.
    /// </summary>
    public class KickMemberFromGuildResponseData
    {
    }
    public class KickMemberFromGuildResponse
    {
        [SerializeInfo("response")]
        public KickMemberFromGuildResponseData response { get; set; }
    }
}

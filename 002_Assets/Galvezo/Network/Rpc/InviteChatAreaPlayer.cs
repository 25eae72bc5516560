/*
 * Posts to "/invite_chat_area_player" with no parameters, using the fixed one-byte body, and gets
 * back an empty payload under "response".
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
    public class InviteChatAreaPlayerRequest : WebAPIRequest<InviteChatAreaPlayerResponse>
    {
        public override string Uri => "/invite_chat_area_player";

        public override HTTPMethod Method => HTTPMethod.Post;

        public override byte[] Serialized => new byte[] { 0xc0 };
    }
    /// <summary>
    /// Declares no members, so a successful reply holds nothing beyond its presence.
    /// </summary>
    public class InviteChatAreaPlayerResponseData
    {
    }
    public class InviteChatAreaPlayerResponse
    {
        [SerializeInfo("response")]
        public InviteChatAreaPlayerResponseData response { get; set; }
    }
}

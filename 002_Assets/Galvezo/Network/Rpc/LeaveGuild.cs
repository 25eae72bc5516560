/*
 * Posts to "/leave_guild" with no parameters, using the fixed one-byte body, and gets back an
 * empty payload.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
    public class LeaveGuildRequest : WebAPIRequest<LeaveGuildResponse>
    {
        public override string Uri => "/leave_guild";

        public override HTTPMethod Method => HTTPMethod.Post;

        public override byte[] Serialized => new byte[] { 0xc0 };
    }
    public class LeaveGuildResponseData
    {
    }
    public class LeaveGuildResponse
    {
        [SerializeInfo("response")]
        public LeaveGuildResponseData response { get; set; }
    }
}

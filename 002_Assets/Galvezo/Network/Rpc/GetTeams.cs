/*
 * Fetches all teams with a parameterless GET that uses the shared one-byte body. The reply is a
 * ResponseTeam list under the "response" key.
 */
using System.Collections.Generic;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
    public class GetTeamsRequest : WebAPIRequest<GetTeamsResponse>
    {
        public override string Uri => "/get_teams";

        public override HTTPMethod Method => HTTPMethod.Get;

        public override byte[] Serialized => new byte[] { 0xc0 };
    }
    public class GetTeamsResponseData
    {
        [SerializeInfo("Teams")]
        public List<ResponseTeam> Teams { get; set; }
    }
    public class GetTeamsResponse
    {
        [SerializeInfo("response")]
        public GetTeamsResponseData response { get; set; }
    }
}

/*
 * Fetches the players on a stage through a parameterless GET. The body is the shared fixed
 * one-byte constant, and the reply is a Player list nested under "response".
 */
using System.Collections.Generic;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
    public class GetStagePlayersRequest : WebAPIRequest<GetStagePlayersResponse>
    {
        public override string Uri => "/get_stage_players";

        public override HTTPMethod Method => HTTPMethod.Get;

        public override byte[] Serialized => new byte[] { 0xc0 };
    }
    public class GetStagePlayersResponseData
    {
        [SerializeInfo("StagePlayers")]
        public List<Player> StagePlayers { get; set; }
    }
    public class GetStagePlayersResponse
    {
        [SerializeInfo("response")]
        public GetStagePlayersResponseData response { get; set; }
    }
}

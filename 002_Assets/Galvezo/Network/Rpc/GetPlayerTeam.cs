/*
 * Posts a player id to "/get_player_team" and reads back a player, a tutorial-finished flag and a
 * ResponseTeam, all wrapped under the "response" key.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
    public class GetPlayerTeamRequest : WebAPIRequest<GetPlayerTeamResponse>
    {
        [SerializeInfo("PlayerId")]
        public int PlayerId { get; set; }

        public override string Uri => "/get_player_team";

        public override HTTPMethod Method => HTTPMethod.Post;

        /// <summary>
        /// The body is built by serializing this object, and PlayerId is the only member here that
        /// carries a SerializeInfo key.
        /// </summary>
        public override byte[] Serialized => MsgPackSerializer.Serialize(this);
    }

    public class GetPlayerTeamResponseData
    {
        [SerializeInfo("PlayerInfo")]
        public Player PlayerInfo { get; set; }
        [SerializeInfo("IsTutorialFinished")]
        public bool IsTutorialFinished { get; set; }
        [SerializeInfo("Team")]
        public ResponseTeam Team { get; set; }
    }
    public class GetPlayerTeamResponse
    {
        [SerializeInfo("response")]
        public GetPlayerTeamResponseData response { get; set; }
    }
}

/*
 * Posts a server id, port, player id and lobby auth token to "/identify_lobby_player". The reply
 * is a single Success flag under "response".
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
    public class IdentifyLobbyPlayerRequest : WebAPIRequest<IdentifyLobbyPlayerResponse>
    {
        [SerializeInfo("ServerId")]
        public string ServerId { get; set; }
        [SerializeInfo("Port")]
        public int Port { get; set; }
        [SerializeInfo("PlayerId")]
        public int PlayerId { get; set; }
        /// <summary>
        /// This is a string token sent in the body. IdentifyStagePlayerRequest has the same shape
        /// but uses a StageAuthToken field and a different Uri.
        /// </summary>
        [SerializeInfo("LobbyAuthToken")]
        public string LobbyAuthToken { get; set; }

        public override string Uri => "/identify_lobby_player";

        public override HTTPMethod Method => HTTPMethod.Post;

        public override byte[] Serialized => MsgPackSerializer.Serialize(this);
    }

    public class IdentifyLobbyPlayerResponseData
    {
        /// <summary>
        /// A false value arrives as normal data rather than an error, so callers must check it.
        /// </summary>
        [SerializeInfo("Success")]
        public bool Success { get; set; }
    }
    public class IdentifyLobbyPlayerResponse
    {
        [SerializeInfo("response")]
        public IdentifyLobbyPlayerResponseData response { get; set; }
    }
}

/*
 * Posts a server id, port, player id and stage auth token to "/identify_stage_player". The reply
 * is a single Success flag under "response".
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
    public class IdentifyStagePlayerRequest : WebAPIRequest<IdentifyStagePlayerResponse>
    {
        [SerializeInfo("ServerId")]
        public string ServerId { get; set; }
        [SerializeInfo("Port")]
        public int Port { get; set; }
        [SerializeInfo("PlayerId")]
        public int PlayerId { get; set; }
        /// <summary>
        /// JoinStageResponseData returns a field with the same name and type.
        /// </summary>
        [SerializeInfo("StageAuthToken")]
        public string StageAuthToken { get; set; }

        public override string Uri => "/identify_stage_player";

        public override HTTPMethod Method => HTTPMethod.Post;

        public override byte[] Serialized => MsgPackSerializer.Serialize(this);
    }

    public class IdentifyStagePlayerResponseData
    {
        [SerializeInfo("Success")]
        public bool Success { get; set; }
    }
    public class IdentifyStagePlayerResponse
    {
        [SerializeInfo("response")]
        public IdentifyStagePlayerResponseData response { get; set; }
    }
}

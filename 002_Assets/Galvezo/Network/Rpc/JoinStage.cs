/*
 * Posts a join request to "/join_stage" with an optional stage instance id, a quest id, a team
 * index and two flags. The reply returns a Stage and a stage auth token.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
    public class JoinStageRequest : WebAPIRequest<JoinStageResponse>
    {
        /// <summary>
        /// This is nullable, unlike the int StageInstanceId in JoiningStage, so a request can be
        /// built without an instance id. What gets written for null is up to MsgPackSerializer.
        /// </summary>
        [SerializeInfo("StageInstanceId")]
        public int? StageInstanceId { get; set; }
        [SerializeInfo("QuestId")]
        public string QuestId { get; set; }
        [SerializeInfo("TeamIndex")]
        public int TeamIndex { get; set; }
        [SerializeInfo("Private")]
        public bool Private { get; set; }
        [SerializeInfo("UsedSignboard")]
        public bool UsedSignboard { get; set; }

        public override string Uri => "/join_stage";

        public override HTTPMethod Method => HTTPMethod.Post;

        public override byte[] Serialized => MsgPackSerializer.Serialize(this);
    }

    public class JoinStageResponseData
    {
        [SerializeInfo("Stage")]
        public Stage Stage { get; set; }
        /// <summary>
        /// This is the same kind of string that IdentifyStagePlayerRequest sends in its
        /// StageAuthToken field.
        /// </summary>
        [SerializeInfo("StageAuthToken")]
        public string StageAuthToken { get; set; }
    }
    public class JoinStageResponse
    {
        [SerializeInfo("response")]
        public JoinStageResponseData response { get; set; }
    }
}

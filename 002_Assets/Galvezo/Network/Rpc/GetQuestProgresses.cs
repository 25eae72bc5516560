/*
 * Fetches quest progress with a GET and no parameters, returning the released chapter ids and a
 * QuestProgress list under "response".
 */
using System.Collections.Generic;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
    public class GetQuestProgressesRequest : WebAPIRequest<GetQuestProgressesResponse>
    {
        public override string Uri => "/get_quest_progresses";

        public override HTTPMethod Method => HTTPMethod.Get;

        /// <summary>
        /// Sends the same fixed one-byte body as the other parameterless requests instead of
        /// calling MsgPackSerializer, since this class has no SerializeInfo members.
        /// </summary>
        public override byte[] Serialized => new byte[] { 0xc0 };
    }
    public class GetQuestProgressesResponseData
    {
        [SerializeInfo("ReleasedChapterIds")]
        public List<string> ReleasedChapterIds { get; set; }
        [SerializeInfo("QuestProgresses")]
        public List<QuestProgress> QuestProgresses { get; set; }
    }
    public class GetQuestProgressesResponse
    {
        [SerializeInfo("response")]
        public GetQuestProgressesResponseData response { get; set; }
    }
}

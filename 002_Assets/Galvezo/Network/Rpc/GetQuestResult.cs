/*
 * Fetches the outcome of a quest with a parameterless GET. The response lists the rewards, the
 * currency amounts gained, character changes, an iteration count and flags for an achieved mission
 * and for an item sent by post.
 */
using System.Collections.Generic;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
    public class GetQuestResultRequest : WebAPIRequest<GetQuestResultResponse>
    {
        public override string Uri => "/get_quest_result";

        public override HTTPMethod Method => HTTPMethod.Get;

        /// <summary>
        /// Uses a fixed one-byte body because the request carries no fields.
        /// </summary>
        public override byte[] Serialized => new byte[] { 0xc0 };
    }
    public class GetQuestResultResponseData
    {
        [SerializeInfo("ObtainedRewards")]
        public List<Reward> ObtainedRewards { get; set; }
        [SerializeInfo("ObtainedGems")]
        public int ObtainedGems { get; set; }
        /// <summary>
        /// This is a plain int amount, not a GStone object with separate Free and Paid counts.
        /// </summary>
        [SerializeInfo("ObtainedGStone")]
        public int ObtainedGStone { get; set; }
        [SerializeInfo("ObtainedGold")]
        public int ObtainedGold { get; set; }
        [SerializeInfo("ClearTimeRewardGems")]
        public int ClearTimeRewardGems { get; set; }
        [SerializeInfo("CharactersChange")]
        public List<CharacterChange> CharactersChange { get; set; }
        [SerializeInfo("IterationCount")]
        public int IterationCount { get; set; }
        [SerializeInfo("MissionAchieved")]
        public bool MissionAchieved { get; set; }
        [SerializeInfo("IncludedPostSentItem")]
        public bool IncludedPostSentItem { get; set; }
    }
    public class GetQuestResultResponse
    {
        [SerializeInfo("response")]
        public GetQuestResultResponseData response { get; set; }
    }
}

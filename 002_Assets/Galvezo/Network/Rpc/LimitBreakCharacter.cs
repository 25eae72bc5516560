/*
 * Posts a character id string to "/limit_break_character". The reply returns the updated
 * Character, a list of LimitBreakingMaterial entries, an int gold value and a mission-achieved
 * flag, all under "response".
 */
using System.Collections.Generic;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
    public class LimitBreakCharacterRequest : WebAPIRequest<LimitBreakCharacterResponse>
    {
        [SerializeInfo("CharacterId")]
        public string CharacterId { get; set; }

        public override string Uri => "/limit_break_character";

        public override HTTPMethod Method => HTTPMethod.Post;

        public override byte[] Serialized => MsgPackSerializer.Serialize(this);
    }

    public class LimitBreakCharacterResponseData
    {
        [SerializeInfo("Character")]
        public Character Character { get; set; }
        /// <summary>
        /// These are returned as data beside the Character, and Gold arrives as a single int, so
        /// the caller applies both to its own state.
        /// </summary>
        [SerializeInfo("Materials")]
        public List<LimitBreakingMaterial> Materials { get; set; }
        [SerializeInfo("Gold")]
        public int Gold { get; set; }
        [SerializeInfo("MissionAchieved")]
        public bool MissionAchieved { get; set; }
    }
    public class LimitBreakCharacterResponse
    {
        [SerializeInfo("response")]
        public LimitBreakCharacterResponseData response { get; set; }
    }
}

/*
 * Fetches the player's skill cards through a parameterless GET. The body is the shared fixed
 * one-byte constant, and the reply is a SkillCard list nested under the "response" key.
 */
using System.Collections.Generic;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
    public class GetSkillCardsRequest : WebAPIRequest<GetSkillCardsResponse>
    {
        public override string Uri => "/get_skill_cards";

        public override HTTPMethod Method => HTTPMethod.Get;

        public override byte[] Serialized => new byte[] { 0xc0 };
    }
    public class GetSkillCardsResponseData
    {
        [SerializeInfo("SkillCards")]
        public List<SkillCard> SkillCards { get; set; }
    }
    public class GetSkillCardsResponse
    {
        [SerializeInfo("response")]
        public GetSkillCardsResponseData response { get; set; }
    }
}

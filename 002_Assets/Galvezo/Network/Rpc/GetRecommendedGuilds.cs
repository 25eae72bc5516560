/*
 * Requests recommended guilds with a parameterless GET, using the shared fixed one-byte body, and
 * gets back a list of Guild entries under "response".
 */
using System.Collections.Generic;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
    public class GetRecommendedGuildsRequest : WebAPIRequest<GetRecommendedGuildsResponse>
    {
        public override string Uri => "/get_recommended_guilds";

        public override HTTPMethod Method => HTTPMethod.Get;

        public override byte[] Serialized => new byte[] { 0xc0 };
    }
    public class GetRecommendedGuildsResponseData
    {
        /// <summary>
        /// Each element can be compared with Guild.GuildEqualityComparer, which hashes on Id.
        /// </summary>
        [SerializeInfo("RecommendedGuilds")]
        public List<Guild> RecommendedGuilds { get; set; }
    }
    public class GetRecommendedGuildsResponse
    {
        [SerializeInfo("response")]
        public GetRecommendedGuildsResponseData response { get; set; }
    }
}

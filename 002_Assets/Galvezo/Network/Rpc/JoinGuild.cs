/*
 * Posts a guild id to "/join_guild". The reply returns the guild as an AffiliatedGuild, not a
 * Guild, together with a mission-achieved flag.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
    public class JoinGuildRequest : WebAPIRequest<JoinGuildResponse>
    {
        [SerializeInfo("GuildId")]
        public int GuildId { get; set; }

        public override string Uri => "/join_guild";

        public override HTTPMethod Method => HTTPMethod.Post;

        public override byte[] Serialized => MsgPackSerializer.Serialize(this);
    }

    public class JoinGuildResponseData
    {
        /// <summary>
        /// The type here is AffiliatedGuild, unlike the Guild entries returned by
        /// GetRecommendedGuilds.
        /// </summary>
        [SerializeInfo("Guild")]
        public AffiliatedGuild Guild { get; set; }
        [SerializeInfo("MissionAchieved")]
        public bool MissionAchieved { get; set; }
    }
    public class JoinGuildResponse
    {
        [SerializeInfo("response")]
        public JoinGuildResponseData response { get; set; }
    }
}

/*
 * Describes a guild member: a nested PlayerDetail, a role string and the join time as a long.
 * EqualsValue compares all three, passing PlayerDetail to its own EqualsValue. The nested comparer
 * hashes on the join time alone.
 */
using System.Collections.Generic;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
    public class GuildMember
    {
        public class GuildMemberEqualityComparer : EqualityComparer<GuildMember>
        {
            public override bool Equals(GuildMember v1, GuildMember v2)
            {
                return v1.EqualsValue(v2);
            }

            public override int GetHashCode(GuildMember guildMember)
            {
                // Only GuildJoinedAt feeds the hash, so members that are equal under EqualsValue
                // always share a hash. Members who joined at the same value collide but may still
                // compare unequal.
                return guildMember.GuildJoinedAt.GetHashCode();
            }
        }

        [SerializeInfo("PlayerDetail")]
        public PlayerDetail PlayerDetail { get; set; }
        [SerializeInfo("Role")]
        public string Role { get; set; }
        [SerializeInfo("GuildJoinedAt")]
        public long GuildJoinedAt { get; set; }

        public bool EqualsValue(GuildMember guildMember)
        {
            // If both details are null they are equal, and if only one is null they are unequal.
            // Only when both are present does the check pass to PlayerDetail.EqualsValue.
            if (PlayerDetail == null)
            {
                if (guildMember.PlayerDetail != null)
                {
                    return false;
                }
            }
            else
            {
                if (guildMember.PlayerDetail == null)
                {
                    return false;
                }
                if (!PlayerDetail.EqualsValue(guildMember.PlayerDetail))
                {
                    return false;
                }
            }
            if (Role != guildMember.Role)
            {
                return false;
            }
            if (GuildJoinedAt != guildMember.GuildJoinedAt)
            {
                return false;
            }
            return true;
        }
    }
}

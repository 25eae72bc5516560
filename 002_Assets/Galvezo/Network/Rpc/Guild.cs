/*
 * Describes one guild as a set of serialized fields: id, name, style, hunting times, level, rank,
 * approval setting, message, participant count and leader name. EqualsValue compares every field.
 * The nested comparer uses EqualsValue for equality and Id for hashing, so Guild objects can be
 * matched by content in hashed collections.
 */
using System.Collections.Generic;
using System.Linq;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
    public class Guild
    {
        public class GuildEqualityComparer : EqualityComparer<Guild>
        {
            /// <summary>
            /// Both arguments must be non-null, because a member of v1 is called and the members of
            /// v2 are read.
            /// </summary>
            public override bool Equals(Guild v1, Guild v2)
            {
                return v1.EqualsValue(v2);
            }

            public override int GetHashCode(Guild guild)
            {
                // Only Id is hashed, so two guilds that are equal under EqualsValue always share a
                // hash. Guilds that share an Id but differ in other fields still compare unequal.
                return guild.Id.GetHashCode();
            }
        }

        [SerializeInfo("Id")]
        public int Id { get; set; }
        [SerializeInfo("Name")]
        public string Name { get; set; }
        [SerializeInfo("ActivityStyle")]
        public string ActivityStyle { get; set; }
        [SerializeInfo("HuntingTime")]
        public List<int> HuntingTime { get; set; }
        [SerializeInfo("Level")]
        public int Level { get; set; }
        [SerializeInfo("Rank")]
        public int Rank { get; set; }
        [SerializeInfo("ApprovalSetting")]
        public string ApprovalSetting { get; set; }
        [SerializeInfo("ReferralMessage")]
        public string ReferralMessage { get; set; }
        [SerializeInfo("NumberOfParticipants")]
        public int NumberOfParticipants { get; set; }
        [SerializeInfo("LeaderName")]
        public string LeaderName { get; set; }

        /// <summary>
        /// Returns false at the first differing field, in declaration order. The string fields use
        /// ==, which compares their contents.
        /// </summary>
        public bool EqualsValue(Guild guild)
        {
            if (Id != guild.Id)
            {
                return false;
            }
            if (Name != guild.Name)
            {
                return false;
            }
            if (ActivityStyle != guild.ActivityStyle)
            {
                return false;
            }
            // If both lists are null they count as equal, and if only one is null they are
            // unequal. This check must come before SequenceEqual, which cannot take a null list.
            if (HuntingTime == null)
            {
                if (guild.HuntingTime != null)
                {
                    return false;
                }
            }
            else
            {
                if (guild.HuntingTime == null)
                {
                    return false;
                }
                // The comparison depends on order, so [1, 2] and [2, 1] are unequal, and so are
                // lists of different lengths.
                if (!HuntingTime.SequenceEqual(guild.HuntingTime))
                {
                    return false;
                }
            }
            if (Level != guild.Level)
            {
                return false;
            }
            if (Rank != guild.Rank)
            {
                return false;
            }
            if (ApprovalSetting != guild.ApprovalSetting)
            {
                return false;
            }
            if (ReferralMessage != guild.ReferralMessage)
            {
                return false;
            }
            if (NumberOfParticipants != guild.NumberOfParticipants)
            {
                return false;
            }
            if (LeaderName != guild.LeaderName)
            {
                return false;
            }
            return true;
        }
    }
}

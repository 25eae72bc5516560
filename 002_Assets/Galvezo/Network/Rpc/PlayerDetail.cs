/*
 * Carries a fuller player profile: id, name, account code, a ResponseTeam, LoginedAt, message and
 * a JoiningStage. EqualsValue compares these members, hands the team and stage objects to their
 * own EqualsValue, and guards each against null. The nested comparer hashes on the integer Id.
 */
namespace Galvezo.Network.Rpc
{
    using System.Collections.Generic;
    using Galvezo.Network.MsgPack;


    public class PlayerDetail
    {
        public PlayerDetail()
        {
        }


        [SerializeInfo("Id", false)]
        public int Id
        {
            get;
            set;
        }

        [SerializeInfo("Name", false)]
        public string Name
        {
            get;
            set;
        }

        [SerializeInfo("AccountCode", false)]
        public string AccountCode
        {
            get;
            set;
        }

        /// <summary>
        /// May be null. EqualsValue then requires the other profile's team to be null too.
        /// </summary>
        [SerializeInfo("Team", false)]
        public ResponseTeam Team
        {
            get;
            set;
        }

        [SerializeInfo("LoginedAt", false)]
        public long LoginedAt
        {
            get;
            set;
        }

        [SerializeInfo("Message", false)]
        public string Message
        {
            get;
            set;
        }

        [SerializeInfo("JoiningStage", false)]
        public JoiningStage JoiningStage
        {
            get;
            set;
        }

        /// <summary>
        /// The order of checks matters only for cost: scalar fields go first, and the nested team
        /// and stage comparisons run only if the earlier fields match.
        /// </summary>
        public bool EqualsValue(PlayerDetail playerDetail)
        {
            if (Id != playerDetail.Id) { return false; }
            if (Name != playerDetail.Name) { return false; }
            if (AccountCode != playerDetail.AccountCode) { return false; }
            // Two null teams match and null never matches a present team. ResponseTeam.EqualsValue
            // is reached only when both exist, which keeps it from being called on null.
            if (Team == null) { if (playerDetail.Team != null) return false; } else { if (playerDetail.Team == null) return false; if (!Team.EqualsValue(playerDetail.Team)) return false; }
            if (LoginedAt != playerDetail.LoginedAt) { return false; }
            if (Message != playerDetail.Message) { return false; }
            // Applies the same null pattern to JoiningStage: both null matches, exactly one null
            // fails, and otherwise the two are compared with JoiningStage.EqualsValue.
            if (this.JoiningStage == null) { if (playerDetail.JoiningStage != null) return false; } else { if (playerDetail.JoiningStage == null) return false; if (!this.JoiningStage.EqualsValue(playerDetail.JoiningStage)) return false; }
            return true;
        }

        public class PlayerDetailEqualityComparer : EqualityComparer<PlayerDetail>
        {
            public override bool Equals(PlayerDetail  v1, PlayerDetail v2)
            {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// The hash is the integer Id, so differing profiles of one player collide and are
            /// separated by EqualsValue.
            /// </summary>
            public override int GetHashCode(PlayerDetail playerDetail)
            {
                return playerDetail.Id.GetHashCode();
            }
        }
    }


}

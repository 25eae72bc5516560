/*
 * Carries a player summary (integer id, name, account code, a long LoginedAt and rank) for MsgPack
 * transfer. EqualsValue compares all five fields, and the nested comparer hashes on the integer
 * Id.
 */
namespace Galvezo.Network.Rpc
{
    using System.Collections.Generic;
    using Galvezo.Network.MsgPack;


    public class Player
    {
        public Player()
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

        [SerializeInfo("LoginedAt", false)]
        public long LoginedAt
        {
            get;
            set;
        }

        [SerializeInfo("Rank", false)]
        public int Rank
        {
            get;
            set;
        }

        /// <summary>
        /// Every field must match. Name and AccountCode compare by string value, and LoginedAt must
        /// match exactly, so two snapshots of one player taken after a new login are unequal.
        /// </summary>
        public bool EqualsValue(Player player)
        {
            if (Id != player.Id) { return false; }
            if (Name != player.Name) { return false; }
            if (AccountCode != player.AccountCode) { return false; }
            if (LoginedAt != player.LoginedAt) { return false; }
            if (Rank != player.Rank) { return false; }
            return true;
        }

        public class PlayerEqualityComparer : EqualityComparer<Player>
        {
            public override bool Equals(Player  v1, Player v2)
            {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// int.GetHashCode returns the value itself, so a player with Id 42 hashes to 42.
            /// Snapshots of one player with changed fields share a hash but fail EqualsValue.
            /// </summary>
            public override int GetHashCode(Player player)
            {
                return player.Id.GetHashCode();
            }
        }
    }


}

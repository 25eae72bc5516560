/*
 * Stores a three-component float position for MsgPack transfer, with exact value equality and a
 * comparer for hashed collections. The comparer delegates Equals to EqualsValue and hashes only
 * the X component.
 */
namespace Galvezo.Network.Rpc
{
    using System.Collections.Generic;
    using Galvezo.Network.MsgPack;


    public class LobbyPosition
    {
        public LobbyPosition()
        {
        }


        [SerializeInfo("X", false)]
        public float X
        {
            get;
            set;
        }

        [SerializeInfo("Y", false)]
        public float Y
        {
            get;
            set;
        }

        [SerializeInfo("Z", false)]
        public float Z
        {
            get;
            set;
        }

        /// <summary>
        /// Floats are compared exactly with !=, so values that differ in the last bit do not match.
        /// A NaN component makes a position unequal even to itself.
        /// </summary>
        public bool EqualsValue(LobbyPosition lobbyPosition)
        {
            if (X != lobbyPosition.X) { return false; }
            if (Y != lobbyPosition.Y) { return false; }
            if (Z != lobbyPosition.Z) { return false; }
            return true;
        }

        public class LobbyPositionEqualityComparer : EqualityComparer<LobbyPosition>
        {
            public override bool Equals(LobbyPosition  v1, LobbyPosition v2)
            {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// Only X feeds the hash. For example, (1, 2, 3) and (1, 5, 6) share a hash but fail
            /// EqualsValue, while equal positions always share X and so share the hash.
            /// </summary>
            public override int GetHashCode(LobbyPosition lobbyPosition)
            {
                return lobbyPosition.X.GetHashCode();
            }
        }
    }


}

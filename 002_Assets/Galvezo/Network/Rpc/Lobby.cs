/*
 * Describes a lobby endpoint as an IP address string and a port, tagged for MsgPack. It compares
 * by value through EqualsValue, and the nested comparer hashes on the address only.
 */
namespace Galvezo.Network.Rpc
{
    using System.Collections.Generic;
    using Galvezo.Network.MsgPack;


    public class Lobby
    {
        public Lobby()
        {
        }


        [SerializeInfo("IpAddress", false)]
        public string IpAddress
        {
            get;
            set;
        }

        [SerializeInfo("Port", false)]
        public int Port
        {
            get;
            set;
        }

        /// <summary>
        /// Both the address string (compared by value, null equal to null) and the port must match.
        /// </summary>
        public bool EqualsValue(Lobby lobby)
        {
            if (IpAddress != lobby.IpAddress) { return false; }
            if (Port != lobby.Port) { return false; }
            return true;
        }

        public class LobbyEqualityComparer : EqualityComparer<Lobby>
        {
            public override bool Equals(Lobby  v1, Lobby v2)
            {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// Lobbies on one address but different ports get the same hash and are told apart by
            /// EqualsValue.
            /// </summary>
            public override int GetHashCode(Lobby lobby)
            {
                return lobby.IpAddress == null ? 0 : lobby.IpAddress.GetHashCode();
            }
        }
    }


}

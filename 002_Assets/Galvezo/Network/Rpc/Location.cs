/*
 * Bundles where a player is: lobby and stage flags, a server address, port and auth token, and
 * optional stage, quest, privacy and finish/disconnect values, all MsgPack-tagged. EqualsValue
 * checks every field, and the nested comparer hashes on StageInstanceId alone. LoginResponseData
 * carries one of these.
 */
namespace Galvezo.Network.Rpc
{
    using System.Collections.Generic;
    using Galvezo.Network.MsgPack;


    public class Location
    {
        public Location()
        {
        }


        [SerializeInfo("IsLobby", false)]
        public bool IsLobby
        {
            get;
            set;
        }

        [SerializeInfo("IsStage", false)]
        public bool IsStage
        {
            get;
            set;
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

        [SerializeInfo("AuthToken", false)]
        public string AuthToken
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable, so the sender can leave it out. Equality uses lifted !=: null matches null,
        /// and null never matches a number.
        /// </summary>
        [SerializeInfo("StageInstanceId", false)]
        public int? StageInstanceId
        {
            get;
            set;
        }

        [SerializeInfo("QuestId", false)]
        public string QuestId
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable flag: EqualsValue treats null, true and false as three distinct values.
        /// </summary>
        [SerializeInfo("Private", false)]
        public bool? Private
        {
            get;
            set;
        }

        [SerializeInfo("IsQuestFinished", false)]
        public bool? IsQuestFinished
        {
            get;
            set;
        }

        [SerializeInfo("IsDisconnected", false)]
        public bool? IsDisconnected
        {
            get;
            set;
        }

        /// <summary>
        /// All ten properties must match. Strings compare by value, and nullable values match only
        /// when both are null or both hold the same value.
        /// </summary>
        public bool EqualsValue(Location location)
        {
            if (IsLobby != location.IsLobby) { return false; }
            if (IsStage != location.IsStage) { return false; }
            if (IpAddress != location.IpAddress) { return false; }
            if (Port != location.Port) { return false; }
            if (AuthToken != location.AuthToken) { return false; }
            if (StageInstanceId != location.StageInstanceId) { return false; }
            if (QuestId != location.QuestId) { return false; }
            if (Private != location.Private) { return false; }
            if (IsQuestFinished != location.IsQuestFinished) { return false; }
            if (IsDisconnected != location.IsDisconnected) { return false; }
            return true;
        }

        public class LocationEqualityComparer : EqualityComparer<Location>
        {
            public override bool Equals(Location  v1, Location v2)
            {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// A null StageInstanceId hashes to 0, so every location without a stage instance lands
            /// in one bucket and is sorted out by EqualsValue.
            /// </summary>
            public override int GetHashCode(Location location)
            {
                return location.StageInstanceId.GetHashCode();
            }
        }
    }


}

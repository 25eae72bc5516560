/*
 * Describes a team to send: an id, a name and an ordered list of RequestTeamSlot entries,
 * MsgPack-tagged. EqualsValue compares the list element by element through RequestTeamSlot's own
 * comparer, and the nested RequestTeam comparer hashes on Id.
 */
namespace Galvezo.Network.Rpc
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Galvezo.Network.MsgPack;


    public class RequestTeam
    {
        public RequestTeam()
        {
        }


        [SerializeInfo("Id", false)]
        public string Id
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

        [SerializeInfo("Slots", false)]
        public List<RequestTeamSlot> Slots
        {
            get;
            set;
        }

        /// <summary>
        /// Two teams match only when their ids and names are equal and their slot lists match in
        /// count and order.
        /// </summary>
        public bool EqualsValue(RequestTeam requestTeam)
        {
            if (Id != requestTeam.Id) { return false; }
            if (Name != requestTeam.Name) { return false; }
            // A null list equals only another null list. Otherwise SequenceEqual walks both lists
            // in step with RequestTeamSlotEqualityComparer, so [a, b] and [b, a] are unequal even
            // when they hold the same slots.
            if (Slots == null) { if (requestTeam.Slots != null) return false; } else { if (requestTeam.Slots == null) return false; if (!Slots.SequenceEqual(requestTeam.Slots, new RequestTeamSlot.RequestTeamSlotEqualityComparer())) return false; }
            return true;
        }

        public class RequestTeamEqualityComparer : EqualityComparer<RequestTeam>
        {
            public override bool Equals(RequestTeam  v1, RequestTeam v2)
            {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// Only Id is hashed, and a null Id gives 0. Teams with the same Id but different slots
            /// collide and are separated by EqualsValue.
            /// </summary>
            public override int GetHashCode(RequestTeam requestTeam)
            {
                return requestTeam.Id == null ? 0 : requestTeam.Id.GetHashCode();
            }
        }
    }


}

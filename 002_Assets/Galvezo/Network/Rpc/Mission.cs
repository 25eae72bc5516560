/*
 * Records a mission id with a progress count for MsgPack transfer. EqualsValue compares both
 * fields, and the nested comparer, unlike most of its siblings, mixes both fields into the hash.
 */
namespace Galvezo.Network.Rpc
{
    using System.Collections.Generic;
    using Galvezo.Network.MsgPack;


    public class Mission
    {
        public Mission()
        {
        }


        [SerializeInfo("Id", false)]
        public string Id
        {
            get;
            set;
        }

        [SerializeInfo("ProgressCount", false)]
        public int ProgressCount
        {
            get;
            set;
        }

        public bool EqualsValue(Mission mission)
        {
            if (Id != mission.Id) { return false; }
            if (ProgressCount != mission.ProgressCount) { return false; }
            return true;
        }

        public class MissionEqualityComparer : EqualityComparer<Mission>
        {
            public override bool Equals(Mission  v1, Mission v2)
            {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// The hash is computed as hash(Id) * 31 + ProgressCount, with a null Id counted as 0.
            /// For example, a null Id with progress 7 gives 7. unchecked lets the product wrap
            /// instead of throwing on overflow.
            /// </summary>
            public override int GetHashCode(Mission mission)
            {
                return unchecked((mission.Id == null ? 0 : mission.Id.GetHashCode()) * 31 + mission.ProgressCount);
            }
        }
    }


}

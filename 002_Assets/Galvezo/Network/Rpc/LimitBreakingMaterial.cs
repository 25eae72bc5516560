/*
 * Holds a material id and count as MsgPack-tagged properties and gives them value equality.
 * EqualsValue compares both fields, and the nested comparer sends Equals through EqualsValue while
 * hashing on Id alone, so these objects can key dictionaries and sets or be matched with LINQ.
 */
namespace Galvezo.Network.Rpc
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Galvezo.Network.MsgPack;


    public class LimitBreakingMaterial
    {
        public LimitBreakingMaterial()
        {
        }


        [SerializeInfo("Id", false)]
        public string Id
        {
            get;
            set;
        }

        [SerializeInfo("Count", false)]
        public int Count
        {
            get;
            set;
        }

        /// <summary>
        /// Materials match only when the Id strings are equal by value and the counts are equal;
        /// two null Ids count as equal.
        /// </summary>
        public bool EqualsValue(LimitBreakingMaterial limitBreakingMaterial)
        {
            if (Id != limitBreakingMaterial.Id) { return false; }
            if (Count != limitBreakingMaterial.Count) { return false; }
            return true;
        }

        public class LimitBreakingMaterialEqualityComparer : EqualityComparer<LimitBreakingMaterial>
        {
            public override bool Equals(LimitBreakingMaterial  v1, LimitBreakingMaterial v2)
            {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// Hashing Id alone stays consistent with EqualsValue, because matching objects share
            /// an Id. A null Id hashes to 0.
            /// </summary>
            public override int GetHashCode(LimitBreakingMaterial limitBreakingMaterial)
            {
                return limitBreakingMaterial.Id == null ? 0 : limitBreakingMaterial.Id.GetHashCode();
            }
        }
    }


}

/*
 * Holds two integer counts, Free and Paid, that are serialized under matching keys, and compares
 * two instances by value. The nested comparer sends equality to EqualsValue and hashes on Free
 * alone.
 */
using System.Collections.Generic;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
    public class GStone
    {
        public class GStoneEqualityComparer : EqualityComparer<GStone>
        {
            public override bool Equals(GStone v1, GStone v2)
            {
                return v1.EqualsValue(v2);
            }

            public override int GetHashCode(GStone gStone)
            {
                // Hashing only Free keeps this consistent with EqualsValue, because equal
                // instances always share Free. For example, Free 3/Paid 1 and Free 3/Paid 9 get
                // the same hash but compare unequal.
                return gStone.Free.GetHashCode();
            }
        }

        [SerializeInfo("Free")]
        public int Free { get; set; }
        [SerializeInfo("Paid")]
        public int Paid { get; set; }

        public bool EqualsValue(GStone gStone)
        {
            if (Free != gStone.Free)
            {
                return false;
            }
            if (Paid != gStone.Paid)
            {
                return false;
            }
            return true;
        }
    }
}

/*
 * Pairs a parcel id with the Reward it yielded, as a MsgPack-tagged object with value equality.
 * ReceiveParcelResponseData returns one, and ReceiveAllParcelsResponseData returns a list of them.
 * The comparer hashes on Id.
 */
namespace Galvezo.Network.Rpc
{
    using System.Collections.Generic;
    using Galvezo.Network.MsgPack;


    public class ParcelReceiveResult
    {
        public ParcelReceiveResult()
        {
        }


        [SerializeInfo("Id", false)]
        public string Id
        {
            get;
            set;
        }

        [SerializeInfo("Gift", false)]
        public Reward Gift
        {
            get;
            set;
        }

        /// <summary>
        /// A match needs equal Ids and matching gifts. A null gift equals only another null gift,
        /// and two present gifts are compared with Reward.EqualsValue.
        /// </summary>
        public bool EqualsValue(ParcelReceiveResult parcelReceiveResult)
        {
            if (Id != parcelReceiveResult.Id) { return false; }
            if (Gift == null) { if (parcelReceiveResult.Gift != null) return false; } else { if (parcelReceiveResult.Gift == null) return false; if (!Gift.EqualsValue(parcelReceiveResult.Gift)) return false; }
            return true;
        }

        public class ParcelReceiveResultEqualityComparer : EqualityComparer<ParcelReceiveResult>
        {
            public override bool Equals(ParcelReceiveResult  v1, ParcelReceiveResult v2)
            {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// Id alone feeds the hash, and a null Id gives 0. Results whose Ids match but whose
            /// gifts differ collide and are separated by EqualsValue.
            /// </summary>
            public override int GetHashCode(ParcelReceiveResult parcelReceiveResult)
            {
                return parcelReceiveResult.Id == null ? 0 : parcelReceiveResult.Id.GetHashCode();
            }
        }
    }


}

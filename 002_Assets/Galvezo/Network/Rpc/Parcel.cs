/*
 * Describes a parcel (id, subject, Reward gift, message, optional ReceivingPeriodAt and
 * received/read flags) for MsgPack transfer. EqualsValue compares every field and hands the gift
 * to Reward.EqualsValue. The nested comparer hashes on Id alone.
 */
namespace Galvezo.Network.Rpc
{
    using System.Collections.Generic;
    using Galvezo.Network.MsgPack;


    public class Parcel
    {
        public Parcel()
        {
        }


        [SerializeInfo("Id", false)]
        public string Id
        {
            get;
            set;
        }

        [SerializeInfo("Subject", false)]
        public string Subject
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

        [SerializeInfo("Message", false)]
        public string Message
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable long: EqualsValue treats a missing value as different from any number.
        /// </summary>
        [SerializeInfo("ReceivingPeriodAt", false)]
        public long? ReceivingPeriodAt
        {
            get;
            set;
        }

        [SerializeInfo("Received", false)]
        public bool Received
        {
            get;
            set;
        }

        [SerializeInfo("Read", false)]
        public bool Read
        {
            get;
            set;
        }

        /// <summary>
        /// Fields are checked in order and the first mismatch returns false, so the gift comparison
        /// runs only once Id and Subject already match.
        /// </summary>
        public bool EqualsValue(Parcel parcel)
        {
            if (Id != parcel.Id) { return false; }
            if (Subject != parcel.Subject) { return false; }
            // The null checks come before Gift.EqualsValue so that it is called only when both
            // gifts exist. Two null gifts match, and a null gift never matches a present one.
            if (Gift == null) { if (parcel.Gift != null) return false; } else { if (parcel.Gift == null) return false; if (!Gift.EqualsValue(parcel.Gift)) return false; }
            if (Message != parcel.Message) { return false; }
            if (ReceivingPeriodAt != parcel.ReceivingPeriodAt) { return false; }
            if (Received != parcel.Received) { return false; }
            if (Read != parcel.Read) { return false; }
            return true;
        }

        public class ParcelEqualityComparer : EqualityComparer<Parcel>
        {
            public override bool Equals(Parcel  v1, Parcel v2)
            {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// Two parcels with the same Id but a different read flag get the same hash and are
            /// told apart by EqualsValue. A null Id hashes to 0.
            /// </summary>
            public override int GetHashCode(Parcel parcel)
            {
                return parcel.Id == null ? 0 : parcel.Id.GetHashCode();
            }
        }
    }


}

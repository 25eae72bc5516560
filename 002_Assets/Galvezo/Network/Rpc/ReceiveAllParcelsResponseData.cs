/*
 * Reports the outcome of receiving all parcels: three separate counts for out-of-date, over-limit
 * and other failures, plus a list of ParcelReceiveResult entries.
 */
namespace Galvezo.Network.Rpc
{
    using System.Collections.Generic;
    using Galvezo.Network.MsgPack;


    public class ReceiveAllParcelsResponseData
    {
        public ReceiveAllParcelsResponseData()
        {
        }


        [SerializeInfo("OutOfDateParcelsCount", false)]
        public int OutOfDateParcelsCount
        {
            get;
            set;
        }

        [SerializeInfo("OverLimitParcelsCount", false)]
        public int OverLimitParcelsCount
        {
            get;
            set;
        }

        [SerializeInfo("AnotherErrorParcelsCount", false)]
        public int AnotherErrorParcelsCount
        {
            get;
            set;
        }

        /// <summary>
        /// Each entry pairs a parcel id with its Reward. The list stays null if the reply omits it.
        /// </summary>
        [SerializeInfo("Result", false)]
        public List<ParcelReceiveResult> Result
        {
            get;
            set;
        }
    }


}

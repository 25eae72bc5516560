/*
 * Returns a single ParcelReceiveResult, the same type that ReceiveAllParcelsResponseData lists.
 */
namespace Galvezo.Network.Rpc
{
    using Galvezo.Network.MsgPack;


    public class ReceiveParcelResponseData
    {
        public ReceiveParcelResponseData()
        {
        }


        [SerializeInfo("Result", false)]
        public ParcelReceiveResult Result
        {
            get;
            set;
        }
    }


}

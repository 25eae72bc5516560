/*
 * Wraps the receive-parcel reply body under the lowercase "response" key.
 */
namespace Galvezo.Network.Rpc
{
    using Galvezo.Network.MsgPack;


    public class ReceiveParcelResponse
    {
        public ReceiveParcelResponse()
        {
        }


        [SerializeInfo("response", false)]
        public ReceiveParcelResponseData response
        {
            get;
            set;
        }
    }


}

/*
 * Wraps the receive-all reply body under the lowercase "response" key.
 */
namespace Galvezo.Network.Rpc
{
    using Galvezo.Network.MsgPack;


    public class ReceiveAllParcelsResponse
    {
        public ReceiveAllParcelsResponse()
        {
        }


        [SerializeInfo("response", false)]
        public ReceiveAllParcelsResponseData response
        {
            get;
            set;
        }
    }


}

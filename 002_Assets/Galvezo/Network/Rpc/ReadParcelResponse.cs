/*
 * Wraps the read-parcel reply body under the lowercase "response" key.
 */
namespace Galvezo.Network.Rpc
{
    using Galvezo.Network.MsgPack;


    public class ReadParcelResponse
    {
        public ReadParcelResponse()
        {
        }


        [SerializeInfo("response", false)]
        public ReadParcelResponseData response
        {
            get;
            set;
        }
    }


}

/*
 * Wraps the nomination reply body under the lowercase "response" key.
 */
namespace Galvezo.Network.Rpc
{
    using Galvezo.Network.MsgPack;


    public class NominateGuildSubLeaderResponse
    {
        public NominateGuildSubLeaderResponse()
        {
        }


        [SerializeInfo("response", false)]
        public NominateGuildSubLeaderResponseData response
        {
            get;
            set;
        }
    }


}

/*
 * Wraps the relieve-sub-leader reply body under the lowercase "response" key.
 */
namespace Galvezo.Network.Rpc
{
    using Galvezo.Network.MsgPack;


    public class RelieveGuildSubLeaderResponse
    {
        public RelieveGuildSubLeaderResponse()
        {
        }


        [SerializeInfo("response", false)]
        public RelieveGuildSubLeaderResponseData response
        {
            get;
            set;
        }
    }


}

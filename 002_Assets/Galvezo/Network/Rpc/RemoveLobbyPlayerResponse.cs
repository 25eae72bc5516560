/*
 * Wraps the remove-lobby-player reply body under the lowercase "response" key.
 */
namespace Galvezo.Network.Rpc
{
    using Galvezo.Network.MsgPack;


    public class RemoveLobbyPlayerResponse
    {
        public RemoveLobbyPlayerResponse()
        {
        }


        [SerializeInfo("response", false)]
        public RemoveLobbyPlayerResponseData response
        {
            get;
            set;
        }
    }


}

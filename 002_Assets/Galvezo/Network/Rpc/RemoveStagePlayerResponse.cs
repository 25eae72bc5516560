/*
 * Wraps the remove-stage-player reply body under the lowercase "response" key.
 */
namespace Galvezo.Network.Rpc
{
    using Galvezo.Network.MsgPack;


    public class RemoveStagePlayerResponse
    {
        public RemoveStagePlayerResponse()
        {
        }


        [SerializeInfo("response", false)]
        public RemoveStagePlayerResponseData response
        {
            get;
            set;
        }
    }


}

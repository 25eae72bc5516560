/*
 * Wraps the mission-reward reply body under the lowercase "response" key.
 */
namespace Galvezo.Network.Rpc
{
    using Galvezo.Network.MsgPack;


    public class ReceiveMissionRewardsResponse
    {
        public ReceiveMissionRewardsResponse()
        {
        }


        [SerializeInfo("response", false)]
        public ReceiveMissionRewardsResponseData response
        {
            get;
            set;
        }
    }


}

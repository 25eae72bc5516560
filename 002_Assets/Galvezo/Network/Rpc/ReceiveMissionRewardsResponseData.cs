/*
 * Summarizes a mission-reward claim: counts for out-of-date, over-limit and other failures, and a
 * list of the reward id strings that were received.
 */
namespace Galvezo.Network.Rpc
{
    using System.Collections.Generic;
    using Galvezo.Network.MsgPack;


    public class ReceiveMissionRewardsResponseData
    {
        public ReceiveMissionRewardsResponseData()
        {
        }


        [SerializeInfo("OutOfDateRewardsCount", false)]
        public int OutOfDateRewardsCount
        {
            get;
            set;
        }

        [SerializeInfo("OverLimitRewardsCount", false)]
        public int OverLimitRewardsCount
        {
            get;
            set;
        }

        [SerializeInfo("AnotherErrorRewardsCount", false)]
        public int AnotherErrorRewardsCount
        {
            get;
            set;
        }

        /// <summary>
        /// Holds plain id strings rather than reward objects. It stays null if the reply omits it.
        /// </summary>
        [SerializeInfo("ReceivedRewardIds", false)]
        public List<string> ReceivedRewardIds
        {
            get;
            set;
        }
    }


}

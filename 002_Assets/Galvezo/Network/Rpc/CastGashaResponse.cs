/*
 * Reply shape for a gasha cast. The outer object holds one "response" entry, and that entry lists
 * the gasha results, the bonus rewards and a flag named IncludedPostSentItem.
 */
using System.Collections.Generic;
using MsgPack;

namespace Galvezo.Network.Rpc {
    public class CastGashaResponseData {
        [Galvezo.Network.MsgPack.SerializeInfo("Results")]
        public List<GashaReward> Results { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("BonusResults")]
        public List<Reward> BonusResults { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("IncludedPostSentItem")]
        public bool IncludedPostSentItem { get; set; }
    }

    public class CastGashaResponse {
        [Galvezo.Network.MsgPack.SerializeInfo("response")]
        public CastGashaResponseData response { get; set; }
    }
}

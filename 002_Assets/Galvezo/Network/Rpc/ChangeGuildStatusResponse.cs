/*
 * Reply to a guild status change, carrying the resulting AffiliatedGuild under the single
 * "response" entry.
 */
using MsgPack;

namespace Galvezo.Network.Rpc {
    public class ChangeGuildStatusResponseData {
        [Galvezo.Network.MsgPack.SerializeInfo("Guild")]
        public AffiliatedGuild Guild { get; set; }
    }

    public class ChangeGuildStatusResponse {
        [Galvezo.Network.MsgPack.SerializeInfo("response")]
        public ChangeGuildStatusResponseData response { get; set; }
    }
}

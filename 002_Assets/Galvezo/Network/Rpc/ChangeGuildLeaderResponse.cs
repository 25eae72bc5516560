/*
 * Reply to a guild leader change. The data class under "response" declares no fields.
 */
using MsgPack;

namespace Galvezo.Network.Rpc {
    public class ChangeGuildLeaderResponseData {
    }

    public class ChangeGuildLeaderResponse {
        [Galvezo.Network.MsgPack.SerializeInfo("response")]
        public ChangeGuildLeaderResponseData response { get; set; }
    }
}

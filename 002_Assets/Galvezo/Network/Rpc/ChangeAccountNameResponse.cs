/*
 * Reply to an account rename, whose single "response" entry carries the Account object sent back
 * by the server.
 */
using MsgPack;

namespace Galvezo.Network.Rpc {
    public class ChangeAccountNameResponseData {
        [Galvezo.Network.MsgPack.SerializeInfo("Account")]
        public Account Account { get; set; }
    }

    public class ChangeAccountNameResponse {
        [Galvezo.Network.MsgPack.SerializeInfo("response")]
        public ChangeAccountNameResponseData response { get; set; }
    }
}

/*
 * Wraps the awaken-character reply payload under the single MsgPack key "response".
 */
using MsgPack;

namespace Galvezo.Network.Rpc {
    public class AwakenCharacterResponse {
        [Galvezo.Network.MsgPack.SerializeInfo("response")]
        public AwakenCharacterResponseData response { get; set; }
    }
}

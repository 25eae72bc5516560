/*
 * Response shape for the player lobby info call. The payload sits under the "response" key and
 * holds a player, that player's avatar Character and a LobbyPosition; this file declares no
 * request class.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
    public class GetPlayerLobbyInfoResponseData
    {
        [SerializeInfo("PlayerInfo")]
        public Player PlayerInfo { get; set; }
        [SerializeInfo("Avatar")]
        public Character Avatar { get; set; }
        [SerializeInfo("Position")]
        public LobbyPosition Position { get; set; }
    }
    public class GetPlayerLobbyInfoResponse
    {
        [SerializeInfo("response")]
        public GetPlayerLobbyInfoResponseData response { get; set; }
    }
}

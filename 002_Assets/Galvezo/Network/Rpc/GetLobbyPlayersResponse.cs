/*
 * Reply envelope for /get_lobby_players; its payload sits under the response key.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class GetLobbyPlayersResponse
	{
		[SerializeInfo("response", false)]
		public GetLobbyPlayersResponseData response { get; set; }
	}
}

/*
 * Reply envelope for /get_player_ids_on_lobby; its payload sits under the response key.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class GetPlayerIdsOnLobbyResponse
	{
		[SerializeInfo("response", false)]
		public GetPlayerIdsOnLobbyResponseData response { get; set; }
	}
}

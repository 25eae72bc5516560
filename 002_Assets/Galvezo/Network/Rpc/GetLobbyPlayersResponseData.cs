/*
 * Payload of the /get_lobby_players reply, holding the returned Player list.
 */
using Galvezo.Network.MsgPack;
using System.Collections.Generic;

namespace Galvezo.Network.Rpc
{
	public class GetLobbyPlayersResponseData
	{
		[SerializeInfo("LobbyPlayers", false)]
		public List<Player> LobbyPlayers { get; set; }
	}
}

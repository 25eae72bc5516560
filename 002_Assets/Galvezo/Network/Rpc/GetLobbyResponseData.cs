/*
 * Payload of the /get_lobby reply: the Lobby plus a LobbyAuthToken string.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class GetLobbyResponseData
	{
		[SerializeInfo("Lobby", false)]
		public Lobby Lobby { get; set; }
		[SerializeInfo("LobbyAuthToken", false)]
		public string LobbyAuthToken { get; set; }
	}
}

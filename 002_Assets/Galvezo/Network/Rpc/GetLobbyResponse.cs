/*
 * Reply envelope for /get_lobby; its payload sits under the response key.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class GetLobbyResponse
	{
		[SerializeInfo("response", false)]
		public GetLobbyResponseData response { get; set; }
	}
}

/*
 * Reply envelope for /get_player_info; its payload sits under the response key.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class GetPlayerInfoResponse
	{
		[SerializeInfo("response", false)]
		public GetPlayerInfoResponseData response { get; set; }
	}
}

/*
 * Reply envelope for /get_player_detail; its payload sits under the response key.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class GetPlayerDetailResponse
	{
		[SerializeInfo("response", false)]
		public GetPlayerDetailResponseData response { get; set; }
	}
}

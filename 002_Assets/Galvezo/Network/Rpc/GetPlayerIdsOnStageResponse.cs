/*
 * Reply envelope for /get_player_ids_on_stage; its payload sits under the response key.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class GetPlayerIdsOnStageResponse
	{
		[SerializeInfo("response", false)]
		public GetPlayerIdsOnStageResponseData response { get; set; }
	}
}

/*
 * Payload of the player-detail reply, holding a single PlayerDetail.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class GetPlayerDetailResponseData
	{
		[SerializeInfo("PlayerDetail", false)]
		public PlayerDetail PlayerDetail { get; set; }
	}
}

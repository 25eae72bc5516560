/*
 * Payload of the guild-detail reply, holding a single Guild.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class GetGuildDetailResponseData
	{
		[SerializeInfo("Guild", false)]
		public Guild Guild { get; set; }
	}
}

/*
 * Reply envelope for /get_guild_detail; its payload sits under the response key.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class GetGuildDetailResponse
	{
		[SerializeInfo("response", false)]
		public GetGuildDetailResponseData response { get; set; }
	}
}

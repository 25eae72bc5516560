/*
 * Reply envelope for /get_my_guild_detail; its payload sits under the response key.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class GetMyGuildDetailResponse
	{
		[SerializeInfo("response", false)]
		public GetMyGuildDetailResponseData response { get; set; }
	}
}

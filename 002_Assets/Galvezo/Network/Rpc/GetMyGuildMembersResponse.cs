/*
 * Reply envelope for /get_my_guild_members; its payload sits under the response key.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class GetMyGuildMembersResponse
	{
		[SerializeInfo("response", false)]
		public GetMyGuildMembersResponseData response { get; set; }
	}
}

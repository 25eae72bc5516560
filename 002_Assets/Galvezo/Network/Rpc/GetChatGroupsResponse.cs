/*
 * Reply envelope for /get_chat_groups; its payload sits under the response key.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class GetChatGroupsResponse
	{
		[SerializeInfo("response", false)]
		public GetChatGroupsResponseData response { get; set; }
	}
}

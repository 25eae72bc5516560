/*
 * Reply envelope for the kicked-out-groups call; its payload sits under the response key.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class GetKickedOutChatGroupResponse
	{
		[SerializeInfo("response", false)]
		public GetKickedOutChatGroupResponseData response { get; set; }
	}
}

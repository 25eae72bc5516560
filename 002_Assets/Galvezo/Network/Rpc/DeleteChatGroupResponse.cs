/*
 * Reply envelope for /delete_chat_group, wrapping the returned ChatGroups under "response".
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class DeleteChatGroupResponse
	{
		[SerializeInfo("response", false)]
		public DeleteChatGroupResponseData response
		{
			get;
			set;
		}

	}
}

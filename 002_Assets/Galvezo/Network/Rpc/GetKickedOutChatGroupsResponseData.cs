/*
 * Payload listing the ChatGroup entries returned under the KickedOutChatGroups key.
 */
using Galvezo.Network.MsgPack;
using System.Collections.Generic;

namespace Galvezo.Network.Rpc
{
	public class GetKickedOutChatGroupResponseData
	{
		[SerializeInfo("KickedOutChatGroups", false)]
		public List<ChatGroup> KickedOutChatGroups { get; set; }
	}
}

/*
 * Payload of the /get_chat_groups reply, holding the returned ChatGroup list.
 */
using Galvezo.Network.MsgPack;
using System.Collections.Generic;

namespace Galvezo.Network.Rpc
{
	public class GetChatGroupsResponseData
	{
		[SerializeInfo("ChatGroups", false)]
		public List<ChatGroup> ChatGroups { get; set; }
	}
}

/*
 * Payload of the /get_my_guild_members reply, holding the returned GuildMember list.
 */
using Galvezo.Network.MsgPack;
using System.Collections.Generic;

namespace Galvezo.Network.Rpc
{
	public class GetMyGuildMembersResponseData
	{
		[SerializeInfo("GuildMembers", false)]
		public List<GuildMember> GuildMembers { get; set; }
	}
}

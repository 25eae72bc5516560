/*
 * GET call to /get_my_guild_members, answered by GetMyGuildMembersResponse; having no fields, it
 * sends a fixed one-byte body.
 */
using Galvezo.Network.MsgPack;
using System;

namespace Galvezo.Network.Rpc
{
	public class GetMyGuildMembersRequest : WebAPIRequest<GetMyGuildMembersResponse>
	{
		public override string Uri { get { return "/get_my_guild_members"; } }
		public override HTTPMethod Method { get { return HTTPMethod.Get; } }
		public override byte[] Serialized { get { return new byte[] { 0xC0 }; } }
	}
}

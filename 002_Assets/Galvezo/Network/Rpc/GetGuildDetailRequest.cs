/*
 * POST to /get_guild_detail for the guild in GuildId, answered by GetGuildDetailResponse.
 */
using Galvezo.Network.MsgPack;
using System;

namespace Galvezo.Network.Rpc
{
	public class GetGuildDetailRequest : WebAPIRequest<GetGuildDetailResponse>
	{
		[SerializeInfo("GuildId", false)]
		public int GuildId { get; set; }
		public override string Uri { get { return "/get_guild_detail"; } }
		public override HTTPMethod Method { get { return HTTPMethod.Post; } }
		/// <summary>
		/// The body is built from this instance on each read, so set GuildId first; left unset, it
		/// stays 0.
		/// </summary>
		public override byte[] Serialized { get { return MsgPackSerializer.Serialize(this); } }
	}
}

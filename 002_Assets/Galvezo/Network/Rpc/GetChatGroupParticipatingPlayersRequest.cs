/*
 * POST to /get_chat_group_participating_players for the group in ChatGroupId, answered by
 * GetChatGroupParticipatingPlayersResponse.
 */
using Galvezo.Network.MsgPack;
using System;

namespace Galvezo.Network.Rpc
{
	public class GetChatGroupParticipatingPlayersRequest : WebAPIRequest<GetChatGroupParticipatingPlayersResponse>
	{
		[SerializeInfo("ChatGroupId", false)]
		public int ChatGroupId { get; set; }
		public override string Uri { get { return "/get_chat_group_participating_players"; } }
		public override HTTPMethod Method { get { return HTTPMethod.Post; } }
		/// <summary>
		/// The body is serialized from this instance on each read, so ChatGroupId must be set
		/// before it is taken.
		/// </summary>
		public override byte[] Serialized { get { return MsgPackSerializer.Serialize(this); } }
	}
}

/*
 * POST to /get_player_lobby_info for PlayerId, answered by GetPlayerLobbyInfoResponse.
 */
using Galvezo.Network.MsgPack;
using System;

namespace Galvezo.Network.Rpc
{
	public class GetPlayerLobbyInfoRequest : WebAPIRequest<GetPlayerLobbyInfoResponse>
	{
		[SerializeInfo("PlayerId", false)]
		public int PlayerId { get; set; }
		public override string Uri { get { return "/get_player_lobby_info"; } }
		public override HTTPMethod Method { get { return HTTPMethod.Post; } }
		/// <summary>
		/// The body is built from this instance on each read, so set PlayerId before it is taken.
		/// </summary>
		public override byte[] Serialized { get { return MsgPackSerializer.Serialize(this); } }
	}
}

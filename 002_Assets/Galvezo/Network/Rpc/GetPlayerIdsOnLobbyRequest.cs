/*
 * POST to /get_player_ids_on_lobby naming a server by ServerId and Port, answered by
 * GetPlayerIdsOnLobbyResponse.
 */
using Galvezo.Network.MsgPack;
using System;

namespace Galvezo.Network.Rpc
{
	public class GetPlayerIdsOnLobbyRequest : WebAPIRequest<GetPlayerIdsOnLobbyResponse>
	{
		[SerializeInfo("ServerId", false)]
		public string ServerId { get; set; }
		[SerializeInfo("Port", false)]
		public int Port { get; set; }
		public override string Uri { get { return "/get_player_ids_on_lobby"; } }
		public override HTTPMethod Method { get { return HTTPMethod.Post; } }
		/// <summary>
		/// The body is serialized from the current ServerId and Port on each read, so set both
		/// before it is taken.
		/// </summary>
		public override byte[] Serialized { get { return MsgPackSerializer.Serialize(this); } }
	}
}

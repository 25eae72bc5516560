/*
 * POST to /get_lobby with a LobbyTag and a Channel, answered by GetLobbyResponse.
 */
using Galvezo.Network.MsgPack;
using System;

namespace Galvezo.Network.Rpc
{
	public class GetLobbyRequest : WebAPIRequest<GetLobbyResponse>
	{
		[SerializeInfo("LobbyTag", false)]
		public string LobbyTag { get; set; }
		[SerializeInfo("Channel", false)]
		public string Channel { get; set; }
		public override string Uri { get { return "/get_lobby"; } }
		public override HTTPMethod Method { get { return HTTPMethod.Post; } }
		/// <summary>
		/// The body is rebuilt from this instance on every read, so set both strings before it is
		/// taken.
		/// </summary>
		public override byte[] Serialized { get { return MsgPackSerializer.Serialize(this); } }
	}
}

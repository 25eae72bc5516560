/*
 * GET call to /get_lobby_players, answered by GetLobbyPlayersResponse; having no fields, it sends
 * a fixed one-byte body.
 */
using Galvezo.Network.MsgPack;
using System;

namespace Galvezo.Network.Rpc
{
	public class GetLobbyPlayersRequest : WebAPIRequest<GetLobbyPlayersResponse>
	{
		public override string Uri { get { return "/get_lobby_players"; } }
		public override HTTPMethod Method { get { return HTTPMethod.Get; } }
		public override byte[] Serialized { get { return new byte[] { 0xC0 }; } }
	}
}

/*
 * Payload of the lobby reply: a list of integer player ids.
 */
using Galvezo.Network.MsgPack;
using System.Collections.Generic;

namespace Galvezo.Network.Rpc
{
	public class GetPlayerIdsOnLobbyResponseData
	{
		[SerializeInfo("PlayerIds", false)]
		public List<int> PlayerIds { get; set; }
	}
}

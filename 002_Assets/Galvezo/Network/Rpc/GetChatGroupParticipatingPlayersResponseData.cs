/*
 * Payload listing the Player entries returned for the requested chat group.
 */
using Galvezo.Network.MsgPack;
using System.Collections.Generic;

namespace Galvezo.Network.Rpc
{
	public class GetChatGroupParticipatingPlayersResponseData
	{
		[SerializeInfo("ParticipatingPlayers", false)]
		public List<Player> ParticipatingPlayers { get; set; }
	}
}

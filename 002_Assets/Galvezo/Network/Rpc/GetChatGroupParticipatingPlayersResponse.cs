/*
 * Reply envelope for the participating-players call; its payload sits under the response key.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class GetChatGroupParticipatingPlayersResponse
	{
		[SerializeInfo("response", false)]
		public GetChatGroupParticipatingPlayersResponseData response { get; set; }
	}
}

/*
 * Reply envelope for the join-stage call; its payload sits under the response key.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class GetJoinStageQuestInfoResponse
	{
		[SerializeInfo("response", false)]
		public GetJoinStageQuestInfoResponseData response { get; set; }
	}
}

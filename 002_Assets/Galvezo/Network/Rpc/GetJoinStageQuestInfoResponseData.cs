/*
 * Payload of the join-stage reply: a QuestId string and a Version string.
 */
using Galvezo.Network.MsgPack;
using System;

namespace Galvezo.Network.Rpc
{
	public class GetJoinStageQuestInfoResponseData
	{
		[SerializeInfo("QuestId", false)]
		public string QuestId { get; set; }
		[SerializeInfo("Version", false)]
		public string Version { get; set; }
	}
}

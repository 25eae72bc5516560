/*
 * Reply envelope for the quest iteration-count debug call; "response" holds an empty data object.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class DebugChangeIterationCountOfQuestResponse
	{
		[SerializeInfo("response", false)]
		public DebugChangeIterationCountOfQuestResponseData response
		{
			get;
			set;
		}

	}
}

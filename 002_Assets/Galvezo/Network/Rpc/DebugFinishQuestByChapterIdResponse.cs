/*
 * Reply envelope for the finish-by-chapter debug call; "response" holds an empty data object.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class DebugFinishQuestByChapterIdResponse
	{
		[SerializeInfo("response", false)]
		public DebugFinishQuestByChapterIdResponseData response
		{
			get;
			set;
		}

	}
}

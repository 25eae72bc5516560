/*
 * Reply envelope for /debug_release_all_quests; its "response" payload has no fields.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class DebugReleaseAllQuestsResponse
	{
		[SerializeInfo("response", false)]
		public DebugReleaseAllQuestsResponseData response
		{
			get;
			set;
		}

	}
}

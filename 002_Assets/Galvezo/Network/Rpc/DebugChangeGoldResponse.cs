/*
 * Reply envelope for /debug_change_gold; its "response" payload has no fields.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class DebugChangeGoldResponse
	{
		[SerializeInfo("response", false)]
		public DebugChangeGoldResponseData response
		{
			get;
			set;
		}

	}
}

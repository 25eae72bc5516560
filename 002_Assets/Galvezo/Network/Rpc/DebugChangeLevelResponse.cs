/*
 * Reply envelope for /debug_change_level; its "response" payload has no fields.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class DebugChangeLevelResponse
	{
		[SerializeInfo("response", false)]
		public DebugChangeLevelResponseData response
		{
			get;
			set;
		}

	}
}

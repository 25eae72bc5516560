/*
 * Reply envelope for /debug_change_exp; its "response" payload has no fields.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class DebugChangeExpResponse
	{
		[SerializeInfo("response", false)]
		public DebugChangeExpResponseData response
		{
			get;
			set;
		}

	}
}

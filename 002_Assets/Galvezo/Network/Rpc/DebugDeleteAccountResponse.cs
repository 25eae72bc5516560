/*
 * Reply envelope for /debug_delete_account; its "response" payload has no fields.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class DebugDeleteAccountResponse
	{
		[SerializeInfo("response", false)]
		public DebugDeleteAccountResponseData response
		{
			get;
			set;
		}

	}
}

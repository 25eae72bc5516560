/*
 * Reply envelope for /delete_guild; its "response" payload has no fields.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class DeleteGuildResponse
	{
		[SerializeInfo("response", false)]
		public DeleteGuildResponseData response
		{
			get;
			set;
		}

	}
}

/*
 * Outer reply for /create_guild, holding its payload under the "response" key.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class CreateGuildResponse
	{
		[SerializeInfo("response", false)]
		public CreateGuildResponseData response
		{
			get;
			set;
		}

	}
}

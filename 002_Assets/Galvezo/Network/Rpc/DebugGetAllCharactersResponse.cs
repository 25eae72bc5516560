/*
 * Reply envelope for /debug_get_all_characters; its "response" payload has no fields.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class DebugGetAllCharactersResponse
	{
		[SerializeInfo("response", false)]
		public DebugGetAllCharactersResponseData response
		{
			get;
			set;
		}

	}
}

/*
 * Reply envelope for the limit-breaking materials debug call; "response" holds an empty data
 * object.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class DebugChangeLimitBreakingMaterialsResponse
	{
		[SerializeInfo("response", false)]
		public DebugChangeLimitBreakingMaterialsResponseData response
		{
			get;
			set;
		}

	}
}

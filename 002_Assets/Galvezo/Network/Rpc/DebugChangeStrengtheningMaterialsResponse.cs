/*
 * Reply envelope for the strengthening materials debug call; "response" holds an empty data
 * object.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class DebugChangeStrengtheningMaterialsResponse
	{
		[SerializeInfo("response", false)]
		public DebugChangeStrengtheningMaterialsResponseData response
		{
			get;
			set;
		}

	}
}

/*
 * Reply envelope for /get_gashas; its payload sits under the response key.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class GetGashasResponse
	{
		[SerializeInfo("response", false)]
		public GetGashasResponseData response { get; set; }
	}
}

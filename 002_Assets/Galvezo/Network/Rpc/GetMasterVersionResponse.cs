/*
 * Reply envelope for /get_master_version; its payload sits under the response key.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class GetMasterVersionResponse
	{
		[SerializeInfo("response", false)]
		public GetMasterVersionResponseData response { get; set; }
	}
}

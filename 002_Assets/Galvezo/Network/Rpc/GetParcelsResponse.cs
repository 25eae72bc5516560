/*
 * Reply envelope for /get_parcels; its payload sits under the response key.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class GetParcelsResponse
	{
		[SerializeInfo("response", false)]
		public GetParcelsResponseData response { get; set; }
	}
}

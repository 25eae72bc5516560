/*
 * Reply envelope for /find_player, wrapping the found Player under "response".
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class FindPlayerResponse
	{
		[SerializeInfo("response", false)]
		public FindPlayerResponseData response
		{
			get;
			set;
		}

	}
}

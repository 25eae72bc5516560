/*
 * Reply envelope for the universal-piece creation debug call; "response" holds an empty data
 * object.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class DebugCreateUniversalPieceResponse
	{
		[SerializeInfo("response", false)]
		public DebugCreateUniversalPieceResponseData response
		{
			get;
			set;
		}

	}
}

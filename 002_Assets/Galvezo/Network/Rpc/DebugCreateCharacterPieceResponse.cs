/*
 * Reply envelope for the character-piece creation debug call; "response" holds an empty data
 * object.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class DebugCreateCharacterPieceResponse
	{
		[SerializeInfo("response", false)]
		public DebugCreateCharacterPieceResponseData response
		{
			get;
			set;
		}

	}
}

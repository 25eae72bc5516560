/*
 * Reply envelope for the all-character-pieces debug call; "response" holds an empty data object.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class DebugGetAllCharacterPiecesResponse
	{
		[SerializeInfo("response", false)]
		public DebugGetAllCharacterPiecesResponseData response
		{
			get;
			set;
		}

	}
}

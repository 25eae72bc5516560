/*
 * Reply envelope for the character-pieces call; its payload sits under the response key.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class GetCharacterPiecesResponse
	{
		[SerializeInfo("response", false)]
		public GetCharacterPiecesResponseData response { get; set; }
	}
}

/*
 * Payload of the character-pieces reply: a universal piece count plus a list of per-character
 * piece entries.
 */
using Galvezo.Network.MsgPack;
using System.Collections.Generic;

namespace Galvezo.Network.Rpc
{
	public class GetCharacterPiecesResponseData
	{
		[SerializeInfo("UniversalPieceCount", false)]
		public int UniversalPieceCount { get; set; }
		[SerializeInfo("CharacterPieces", false)]
		public List<ResponseCharacterPiece> CharacterPieces { get; set; }
	}
}

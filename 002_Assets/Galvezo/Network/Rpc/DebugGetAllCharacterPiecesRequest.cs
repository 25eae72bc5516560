/*
 * Debug call that POSTs a single Count integer to /debug_get_all_character_pieces, packed by
 * MsgPackSerializer. Its reply data class has no members, so nothing is returned besides the
 * envelope.
 */
using System;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class DebugGetAllCharacterPiecesRequest : WebAPIRequest<DebugGetAllCharacterPiecesResponse>
	{
		[SerializeInfo("Count", false)]
		public Int32 Count
		{
			get;
			set;
		}

		
		public override string Uri
		{
			get
			{
				return "/debug_get_all_character_pieces";
			}
		}
		public override HTTPMethod Method
		{
			get
			{
				return HTTPMethod.Post;
			}
		}
		public override Byte[] Serialized
		{
			get
			{
				return MsgPackSerializer.Serialize(this);
			}
		}
	}

	public class DebugGetAllCharacterPiecesResponseData
	{
	}
}

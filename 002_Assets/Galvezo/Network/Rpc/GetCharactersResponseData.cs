/*
 * Payload of the /get_characters reply, holding the returned Character list.
 */
using Galvezo.Network.MsgPack;
using System.Collections.Generic;

namespace Galvezo.Network.Rpc
{
	public class GetCharactersResponseData
	{
		[SerializeInfo("Characters", false)]
		public List<Character> Characters { get; set; }
	}
}

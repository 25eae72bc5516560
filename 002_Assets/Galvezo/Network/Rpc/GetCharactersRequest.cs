/*
 * GET call to /get_characters, answered by GetCharactersResponse; having no fields, it sends a
 * fixed one-byte body.
 */
using Galvezo.Network.MsgPack;
using System;

namespace Galvezo.Network.Rpc
{
	public class GetCharactersRequest : WebAPIRequest<GetCharactersResponse>
	{
		public override string Uri { get { return "/get_characters"; } }
		public override HTTPMethod Method { get { return HTTPMethod.Get; } }
		public override byte[] Serialized { get { return new byte[] { 0xC0 }; } }
	}
}

/*
 * GET call to /get_master_version, answered by GetMasterVersionResponse; having no fields, it
 * sends a fixed one-byte body.
 */
using Galvezo.Network.MsgPack;
using System;

namespace Galvezo.Network.Rpc
{
	public class GetMasterVersionRequest : WebAPIRequest<GetMasterVersionResponse>
	{
		public override string Uri { get { return "/get_master_version"; } }
		public override HTTPMethod Method { get { return HTTPMethod.Get; } }
		public override byte[] Serialized { get { return new byte[] { 0xC0 }; } }
	}
}

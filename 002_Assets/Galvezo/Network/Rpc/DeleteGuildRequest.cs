/*
 * Deletes a guild with a POST to /delete_guild. The request has no fields, so Serialized returns a
 * fresh one-byte 0xC0 (MessagePack nil) body rather than calling the serializer.
 */
using System;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class DeleteGuildRequest : WebAPIRequest<DeleteGuildResponse>
	{

		
		public override string Uri
		{
			get
			{
				return "/delete_guild";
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
				return new Byte[] { 0xc0 };
			}
		}
	}

	public class DeleteGuildResponseData
	{
	}
}

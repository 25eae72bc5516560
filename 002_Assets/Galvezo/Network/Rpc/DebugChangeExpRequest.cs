/*
 * Debug call that POSTs a single Exp integer to /debug_change_exp. The body is the whole object
 * packed by MsgPackSerializer, and the reply data class has no members.
 */
using System;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class DebugChangeExpRequest : WebAPIRequest<DebugChangeExpResponse>
	{
		[SerializeInfo("Exp", false)]
		public Int32 Exp
		{
			get;
			set;
		}

		
		public override string Uri
		{
			get
			{
				return "/debug_change_exp";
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

	public class DebugChangeExpResponseData
	{
	}
}

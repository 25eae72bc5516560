/*
 * Debug call that POSTs a single Gold integer to /debug_change_gold. The body is the whole object
 * packed by MsgPackSerializer, and the reply data class has no members.
 */
using System;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class DebugChangeGoldRequest : WebAPIRequest<DebugChangeGoldResponse>
	{
		[SerializeInfo("Gold", false)]
		public Int32 Gold
		{
			get;
			set;
		}

		
		public override string Uri
		{
			get
			{
				return "/debug_change_gold";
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

	public class DebugChangeGoldResponseData
	{
	}
}

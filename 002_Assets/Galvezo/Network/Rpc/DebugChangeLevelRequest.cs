/*
 * Debug call that POSTs a single Level integer to /debug_change_level. The body is the whole
 * object packed by MsgPackSerializer, and the reply data class is empty.
 */
using System;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class DebugChangeLevelRequest : WebAPIRequest<DebugChangeLevelResponse>
	{
		[SerializeInfo("Level", false)]
		public Int32 Level
		{
			get;
			set;
		}

		
		public override string Uri
		{
			get
			{
				return "/debug_change_level";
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

	public class DebugChangeLevelResponseData
	{
	}
}

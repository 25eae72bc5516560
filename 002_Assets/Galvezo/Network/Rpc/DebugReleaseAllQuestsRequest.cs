/*
 * Debug call sent as GET to /debug_release_all_quests. Having no fields, Serialized returns a new
 * one-byte 0xC0 body, MessagePack's nil, instead of running the serializer.
 */
using System;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class DebugReleaseAllQuestsRequest : WebAPIRequest<DebugReleaseAllQuestsResponse>
	{

		
		public override string Uri
		{
			get
			{
				return "/debug_release_all_quests";
			}
		}
		public override HTTPMethod Method
		{
			get
			{
				return HTTPMethod.Get;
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

	public class DebugReleaseAllQuestsResponseData
	{
	}
}

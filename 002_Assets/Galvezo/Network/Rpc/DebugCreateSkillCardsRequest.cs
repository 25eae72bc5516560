/*
 * Debug call that POSTs a string Id and an integer Count to /debug_create_skill_cards, so one
 * request targets one card id. Both are packed through MsgPackSerializer, and the reply data class
 * has no members.
 */
using System;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class DebugCreateSkillCardsRequest : WebAPIRequest<DebugCreateSkillCardsResponse>
	{
		[SerializeInfo("Id", false)]
		public string Id
		{
			get;
			set;
		}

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
				return "/debug_create_skill_cards";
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

	public class DebugCreateSkillCardsResponseData
	{
	}
}

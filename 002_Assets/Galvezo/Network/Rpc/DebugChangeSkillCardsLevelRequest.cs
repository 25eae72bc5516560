/*
 * Debug call that POSTs one Level integer to /debug_change_skill_cards_level, applying a single
 * value rather than per-card values. The body is packed by MsgPackSerializer, and the reply data
 * class is empty.
 */
using System;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class DebugChangeSkillCardsLevelRequest : WebAPIRequest<DebugChangeSkillCardsLevelResponse>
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
				return "/debug_change_skill_cards_level";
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

	public class DebugChangeSkillCardsLevelResponseData
	{
	}
}

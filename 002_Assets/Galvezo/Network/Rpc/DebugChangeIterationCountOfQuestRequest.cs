/*
 * Debug call that POSTs a QuestId string and a Count integer to
 * /debug_change_iteration_count_of_quest, packing both through MsgPackSerializer. The matching
 * reply data class is empty, so a successful reply carries no payload.
 */
using System;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class DebugChangeIterationCountOfQuestRequest : WebAPIRequest<DebugChangeIterationCountOfQuestResponse>
	{
		[SerializeInfo("QuestId", false)]
		public string QuestId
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
				return "/debug_change_iteration_count_of_quest";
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

	public class DebugChangeIterationCountOfQuestResponseData
	{
	}
}

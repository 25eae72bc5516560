/*
 * POSTs a QuestId string to /finish_skit_quest, packed by MsgPackSerializer. The reply data
 * carries two flags, First and MissionAchieved, which the caller reads through the envelope's
 * response property.
 */
using System;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class FinishSkitQuestRequest : WebAPIRequest<FinishSkitQuestResponse>
	{
		[SerializeInfo("QuestId", false)]
		public string QuestId
		{
			get;
			set;
		}

		
		public override string Uri
		{
			get
			{
				return "/finish_skit_quest";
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

	public class FinishSkitQuestResponseData
	{
		[SerializeInfo("First", false)]
		public Boolean First
		{
			get;
			set;
		}

		[SerializeInfo("MissionAchieved", false)]
		public System.Boolean MissionAchieved
		{
			get;
			set;
		}

	}
}

/*
 * Reports a finished quest by POSTing to /finish_quest. The body holds the server id and port, a
 * success flag, one FinishedPlayerInfo per player, the quest id, the rewards list and the time
 * taken as a float, all packed together by MsgPackSerializer. The reply data class is empty, so
 * only the call's outcome carries meaning.
 */
using System;
using System.Collections.Generic;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class FinishQuestRequest : WebAPIRequest<FinishQuestResponse>
	{
		[SerializeInfo("ServerId", false)]
		public string ServerId
		{
			get;
			set;
		}

		[SerializeInfo("Port", false)]
		public Int32 Port
		{
			get;
			set;
		}

		[SerializeInfo("Succeeded", false)]
		public Boolean Succeeded
		{
			get;
			set;
		}

		[SerializeInfo("PlayersInfo", false)]
		public List<FinishedPlayerInfo> PlayersInfo
		{
			get;
			set;
		}

		[SerializeInfo("QuestId", false)]
		public string QuestId
		{
			get;
			set;
		}

		[SerializeInfo("Rewards", false)]
		public List<Reward> Rewards
		{
			get;
			set;
		}

		[SerializeInfo("RequiredTime", false)]
		public float RequiredTime
		{
			get;
			set;
		}

		
		public override string Uri
		{
			get
			{
				return "/finish_quest";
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

	public class FinishQuestResponseData
	{
	}
}

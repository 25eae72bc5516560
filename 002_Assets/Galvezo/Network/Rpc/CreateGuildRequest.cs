/*
 * Builds the create-guild call. The request carries the guild's name, activity style, list of
 * hunting-time integers, approval setting and referral message. Its Serialized getter packs the
 * whole object with MsgPackSerializer for a POST to /create_guild. The reply is typed as
 * CreateGuildResponse, whose data part, CreateGuildResponseData, holds the resulting
 * AffiliatedGuild and a MissionAchieved flag.
 */
using System;
using System.Collections.Generic;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class CreateGuildRequest : WebAPIRequest<CreateGuildResponse>
	{
		[SerializeInfo("Name", false)]
		public string Name
		{
			get;
			set;
		}

		[SerializeInfo("ActivityStyle", false)]
		public string ActivityStyle
		{
			get;
			set;
		}

		[SerializeInfo("HuntingTime", false)]
		public List<Int32> HuntingTime
		{
			get;
			set;
		}

		[SerializeInfo("ApprovalSetting", false)]
		public string ApprovalSetting
		{
			get;
			set;
		}

		[SerializeInfo("ReferralMessage", false)]
		public string ReferralMessage
		{
			get;
			set;
		}

		
		public override string Uri
		{
			get
			{
				return "/create_guild";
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

	public class CreateGuildResponseData
	{
		[SerializeInfo("Guild", false)]
		public AffiliatedGuild Guild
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

/*
 * Deletes a chat group by POSTing its integer ChatGroupId to /delete_chat_group through
 * MsgPackSerializer. Unlike most calls here, the reply data is not empty: it carries a ChatGroups
 * list of ChatGroup entries.
 */
using System;
using System.Collections.Generic;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class DeleteChatGroupRequest : WebAPIRequest<DeleteChatGroupResponse>
	{
		[SerializeInfo("ChatGroupId", false)]
		public Int32 ChatGroupId
		{
			get;
			set;
		}

		
		public override string Uri
		{
			get
			{
				return "/delete_chat_group";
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

	public class DeleteChatGroupResponseData
	{
		[SerializeInfo("ChatGroups", false)]
		public List<ChatGroup> ChatGroups
		{
			get;
			set;
		}

	}
}

/*
 * Sends a list of chat group ids as a MsgPack body in a POST to "/read_left_chat_group". The reply
 * type is ReadLeftChatGroupResponse.
 */
namespace Galvezo.Network.Rpc
{
    using System;
    using System.Collections.Generic;
    using Galvezo.Network.MsgPack;


    public class ReadLeftChatGroupRequest : WebAPIRequest<ReadLeftChatGroupResponse>
    {
        public ReadLeftChatGroupRequest()
        {
        }


        [SerializeInfo("ChatGroupIds", false)]
        public List<int> ChatGroupIds
        {
            get;
            set;
        }


		public override string Uri
		{
			get
			{
				return "/read_left_chat_group";
			}
		}

		public override HTTPMethod Method
		{
			get
			{
				return HTTPMethod.Post;
			}
		}

		/// <summary>
		/// Serializes again on every read, so the ids list is packed as it stands at that moment.
		/// </summary>
		public override byte[] Serialized
		{
			get
			{
				return MsgPackSerializer.Serialize(this);
			}
		}
    }


}

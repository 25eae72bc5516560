/*
 * POSTs to /change_chat_group_category with the group's integer ChatGroupId and its new Category
 * string. Both are MsgPack-encoded from this object whenever Serialized is read, and the reply is
 * parsed as ChangeChatGroupCategoryResponse.
 */
using System;
using MsgPack;

namespace Galvezo.Network.Rpc {
    public class ChangeChatGroupCategoryRequest : WebAPIRequest<ChangeChatGroupCategoryResponse> {
        [Galvezo.Network.MsgPack.SerializeInfo("ChatGroupId")]
        public int ChatGroupId { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("Category")]
        public string Category { get; set; }

        public override string Uri {
        	get {
        		return "/change_chat_group_category";
        	}
        }
        public override HTTPMethod Method {
            get {
                return HTTPMethod.Post;
            }
        }
        public override byte[] Serialized {
        	get {
                return Galvezo.Network.MsgPack.MsgPackSerializer.Serialize(this);
        	}
        }
    }
}

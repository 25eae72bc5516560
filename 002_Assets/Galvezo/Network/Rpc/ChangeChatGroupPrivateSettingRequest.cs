/*
 * POSTs to /change_chat_group_private_setting with a ChatGroupId and the Private flag,
 * MsgPack-encoded on each read of Serialized. The reply is typed as
 * ChangeChatGroupPrivateSettingResponse. Because both fields are value types, an unset one holds 0
 * or false.
 */
using System;
using MsgPack;

namespace Galvezo.Network.Rpc {
    public class ChangeChatGroupPrivateSettingRequest : WebAPIRequest<ChangeChatGroupPrivateSettingResponse> {
        [Galvezo.Network.MsgPack.SerializeInfo("ChatGroupId")]
        public int ChatGroupId { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("Private")]
        public bool Private { get; set; }

        public override string Uri {
        	get {
        		return "/change_chat_group_private_setting";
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

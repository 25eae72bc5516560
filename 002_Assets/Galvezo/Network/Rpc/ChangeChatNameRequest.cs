/*
 * Posts a new Name together with the target ChatGroupId to /change_chat_group_name as a MsgPack
 * body built from this object. The reply is parsed as ChangeChatNameResponse.
 */
using System;
using MsgPack;

namespace Galvezo.Network.Rpc {
    public class ChangeChatNameRequest : WebAPIRequest<ChangeChatNameResponse> {
        [Galvezo.Network.MsgPack.SerializeInfo("Name")]
        public string Name { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("ChatGroupId")]
        public int ChatGroupId { get; set; }

        public override string Uri {
        	get {
        		return "/change_chat_group_name";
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

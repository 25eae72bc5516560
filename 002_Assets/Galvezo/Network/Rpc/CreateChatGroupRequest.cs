/*
 * Posts a Name, a Category string and a Private flag to /create_chat_group as a MsgPack body built
 * from this object on each read of Serialized. No group id is sent. The reply is parsed as
 * CreateChatGroupResponse, which returns the ChatGroup that was made.
 */
using System;
using MsgPack;

namespace Galvezo.Network.Rpc {
    public class CreateChatGroupRequest : WebAPIRequest<CreateChatGroupResponse> {
        [Galvezo.Network.MsgPack.SerializeInfo("Name")]
        public string Name { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("Category")]
        public string Category { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("Private")]
        public bool Private { get; set; }

        public override string Uri {
        	get {
        		return "/create_chat_group";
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

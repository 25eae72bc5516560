/*
 * Sends a new account name as the MsgPack body of a POST to /change_account_name and expects a
 * ChangeAccountNameResponse. Name is the only tagged property, so it is the whole payload.
 */
using System;
using MsgPack;

namespace Galvezo.Network.Rpc {
    public class ChangeAccountNameRequest : WebAPIRequest<ChangeAccountNameResponse> {
        [Galvezo.Network.MsgPack.SerializeInfo("Name")]
        public string Name { get; set; }

        public override string Uri {
        	get {
        		return "/change_account_name";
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

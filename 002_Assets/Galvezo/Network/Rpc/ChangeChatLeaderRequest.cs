/*
 * Posts NextLeaderId and ChatGroupId to /change_chat_group_leader, MsgPack-encoded on each read of
 * Serialized, and expects a ChangeChatLeaderResponse. Both ids are plain ints, so one that is
 * never assigned holds 0.
 */
using System;
using MsgPack;

namespace Galvezo.Network.Rpc {
    public class ChangeChatLeaderRequest : WebAPIRequest<ChangeChatLeaderResponse> {
        [Galvezo.Network.MsgPack.SerializeInfo("NextLeaderId")]
        public int NextLeaderId { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("ChatGroupId")]
        public int ChatGroupId { get; set; }

        public override string Uri {
        	get {
        		return "/change_chat_group_leader";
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

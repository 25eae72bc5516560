/*
 * Posts a NewLeaderId to /change_guild_leader as a MsgPack body built from this object and expects
 * a ChangeGuildLeaderResponse. No guild id is sent.
 */
using System;
using MsgPack;

namespace Galvezo.Network.Rpc {
    public class ChangeGuildLeaderRequest : WebAPIRequest<ChangeGuildLeaderResponse> {
        [Galvezo.Network.MsgPack.SerializeInfo("NewLeaderId")]
        public int NewLeaderId { get; set; }

        public override string Uri {
        	get {
        		return "/change_guild_leader";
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

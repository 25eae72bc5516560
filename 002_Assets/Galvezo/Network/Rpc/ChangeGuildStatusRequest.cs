/*
 * Posts a guild's settings to /change_guild_status: an activity style string, a HuntingTime list
 * of ints, an approval setting string and a referral message. Each read of Serialized
 * MsgPack-encodes all four tagged properties, and the reply is parsed as
 * ChangeGuildStatusResponse, which returns the guild afterwards.
 */
using System;
using System.Collections.Generic;
using MsgPack;

namespace Galvezo.Network.Rpc {
    public class ChangeGuildStatusRequest : WebAPIRequest<ChangeGuildStatusResponse> {
        [Galvezo.Network.MsgPack.SerializeInfo("ActivityStyle")]
        public string ActivityStyle { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("HuntingTime")]
        public List<int> HuntingTime { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("ApprovalSetting")]
        public string ApprovalSetting { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("ReferralMessage")]
        public string ReferralMessage { get; set; }

        public override string Uri {
        	get {
        		return "/change_guild_status";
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

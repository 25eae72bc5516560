/*
 * Posts one ChatNotification object to /change_chat_notification_setting. When Serialized is read,
 * that nested object is MsgPack-encoded as part of this request, and the reply is typed as
 * ChangeChatNotificationSettingResponse.
 */
using System;
using MsgPack;

namespace Galvezo.Network.Rpc {
    public class ChangeChatNotificationSettingRequest : WebAPIRequest<ChangeChatNotificationSettingResponse> {
        [Galvezo.Network.MsgPack.SerializeInfo("ChatNotification")]
        public ChatNotification ChatNotification { get; set; }

        public override string Uri {
        	get {
        		return "/change_chat_notification_setting";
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

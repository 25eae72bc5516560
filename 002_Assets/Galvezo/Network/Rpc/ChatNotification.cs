/*
 * Holds one chat's notification choice: an optional ChatId, a ChatType string and a Notify flag,
 * compared by value over all three fields. This is the object ChangeChatNotificationSettingRequest
 * sends. The nested comparer hashes the same three fields.
 */
using System.Collections.Generic;
using MsgPack;

namespace Galvezo.Network.Rpc {
    public class ChatNotification {
        [Galvezo.Network.MsgPack.SerializeInfo("ChatId")]
        public int? ChatId { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("ChatType")]
        public string ChatType { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("Notify")]
        public bool Notify { get; set; }

        public bool EqualsValue(ChatNotification chatNotification) {
            // A null ChatId and a ChatId of 0 differ, because HasValue is compared alongside the
            // value.
            if (this.ChatId.GetValueOrDefault () != chatNotification.ChatId.GetValueOrDefault () || this.ChatId.HasValue != chatNotification.ChatId.HasValue) {
                return false;
            }
            if (this.ChatType != chatNotification.ChatType) {
                return false;
            }
            if (this.Notify != chatNotification.Notify) {
                return false;
            }
            return true;
        }
        
        public class ChatNotificationEqualityComparer : EqualityComparer<ChatNotification>
        {
            public ChatNotificationEqualityComparer()
            {
            }    
            
            public override bool Equals(ChatNotification v1, ChatNotification v2)
            {
                return v1.EqualsValue(v2);
            }
            
            public override int GetHashCode(ChatNotification chatNotification)
            {
                // A nullable ChatId hashes to 0 when null, and a bool hashes to 1 or 0. Example:
                // ChatId null, ChatType null and Notify true give 527, then 16337, then 506448.
                int hash = 17;
                hash = hash * 31 + chatNotification.ChatId.GetHashCode();
                hash = hash * 31 + (chatNotification.ChatType == null ? 0 : chatNotification.ChatType.GetHashCode());
                hash = hash * 31 + chatNotification.Notify.GetHashCode();
                return hash;
            }
        }
    }
}

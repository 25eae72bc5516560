/*
 * Holds four string settings for a chat service, named UserName, ServiceName, Password and
 * Address, and compares them by value. The nested comparer pairs EqualsValue with a hash over the
 * same four strings, so equal objects always hash alike.
 */
using System.Collections.Generic;
using MsgPack;

namespace Galvezo.Network.Rpc {
    public class Chat {
        [Galvezo.Network.MsgPack.SerializeInfo("UserName")]
        public string UserName { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("ServiceName")]
        public string ServiceName { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("Password")]
        public string Password { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("Address")]
        public string Address { get; set; }

        /// <summary>
        /// Uses ordinal comparison for each string, and null equals only null. The argument must be
        /// non-null.
        /// </summary>
        public bool EqualsValue(Chat chat) {
            if (this.UserName != chat.UserName) {
                return false;
            }
            if (this.ServiceName != chat.ServiceName) {
                return false;
            }
            if (this.Password != chat.Password) {
                return false;
            }
            if (this.Address != chat.Address) {
                return false;
            }
            return true;
        }
        
        public class ChatEqualityComparer : EqualityComparer<Chat>
        {
            public ChatEqualityComparer()
            {
            }    
            
            public override bool Equals(Chat v1, Chat v2)
            {
                return v1.EqualsValue(v2);
            }
            
            public override int GetHashCode(Chat chat)
            {
                // Uses a 17/31 multiply-add over the four strings, counting any null as 0. With
                // all four null the hash is 17·31^4 = 15699857. unchecked lets longer strings wrap
                // past int range without throwing.
                unchecked {
                    int hash = 17;
                    hash = hash * 31 + (chat.UserName == null ? 0 : chat.UserName.GetHashCode());
                    hash = hash * 31 + (chat.ServiceName == null ? 0 : chat.ServiceName.GetHashCode());
                    hash = hash * 31 + (chat.Password == null ? 0 : chat.Password.GetHashCode());
                    hash = hash * 31 + (chat.Address == null ? 0 : chat.Address.GetHashCode());
                    return hash;
                }
            }
        }
    }
}

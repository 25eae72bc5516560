/*
 * Describes a chat group with an optional integer Id, a name, a category, a privacy flag, a leader
 * id, a room address and a participant count, and compares groups by value. EqualsValue covers all
 * seven fields. The nested comparer reuses that check and builds its hash from Id and LeaderId
 * only.
 */
using System.Collections.Generic;
using MsgPack;

namespace Galvezo.Network.Rpc {
    public class ChatGroup {
        [Galvezo.Network.MsgPack.SerializeInfo("Id")]
        public int? Id { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("Name")]
        public string Name { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("Category")]
        public string Category { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("Private")]
        public bool Private { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("LeaderId")]
        public int LeaderId { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("RoomAddress")]
        public string RoomAddress { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("NumberOfParticipants")]
        public int NumberOfParticipants { get; set; }

        public bool EqualsValue(ChatGroup chatGroup) {
        	// The argument must be non-null. GetValueOrDefault turns null into 0, so the HasValue
        	// test is what separates the two. Example: Id null versus Id 0 passes the value test
        	// but fails on HasValue.
        	if (this.Id.GetValueOrDefault () != chatGroup.Id.GetValueOrDefault () || this.Id.HasValue != chatGroup.Id.HasValue) {
        		return false;
        	}
            if (this.Name != chatGroup.Name) {
                return false;
            }
            if (this.Category != chatGroup.Category) {
                return false;
            }
            if (this.Private != chatGroup.Private) {
                return false;
            }
            if (this.LeaderId != chatGroup.LeaderId) {
                return false;
            }
            if (this.RoomAddress != chatGroup.RoomAddress) {
                return false;
            }
            if (this.NumberOfParticipants != chatGroup.NumberOfParticipants) {
                return false;
            }
            return true;
        }
        
        public class ChatGroupEqualityComparer : EqualityComparer<ChatGroup>
        {
            public ChatGroupEqualityComparer()
            {
            }    
            
            public override bool Equals(ChatGroup v1, ChatGroup v2)
            {
                return v1.EqualsValue(v2);
            }
            
            public override int GetHashCode(ChatGroup chatGroup)
            {
                // XOR of Id (0 when null) and LeaderId. This is consistent with Equals because
                // both fields take part in it. Id 3 with leader 5 and Id 5 with leader 3 both hash
                // to 6, and any group whose Id equals its LeaderId hashes to 0.
                return chatGroup.Id.GetValueOrDefault() ^ chatGroup.LeaderId;
            }
        }
    }
}

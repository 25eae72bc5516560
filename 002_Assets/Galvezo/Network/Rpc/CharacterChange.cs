/*
 * Records a character's level and experience before and after a change, keyed by Id, and compares
 * such records by value. EqualsValue checks Id and then the four int fields, returning at the
 * first mismatch. The nested comparer reuses that check and hashes only on Id.
 */
using System.Collections.Generic;
using MsgPack;

namespace Galvezo.Network.Rpc {
    public class CharacterChange {
        [Galvezo.Network.MsgPack.SerializeInfo("Id")]
        public string Id { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("BeforeLevel")]
        public int BeforeLevel { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("AfterLevel")]
        public int AfterLevel { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("BeforeExp")]
        public int BeforeExp { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("AfterExp")]
        public int AfterExp { get; set; }

        /// <summary>
        /// The argument must be non-null. Example: BeforeExp 100 with AfterExp 150, compared
        /// against 100 with 160, passes the Id and level checks and returns false at AfterExp.
        /// </summary>
        public bool EqualsValue(CharacterChange characterChange) {
            if (this.Id != characterChange.Id) {
                return false;
            }
            if (this.BeforeLevel != characterChange.BeforeLevel) {
                return false;
            }
            if (this.AfterLevel != characterChange.AfterLevel) {
                return false;
            }
            if (this.BeforeExp != characterChange.BeforeExp) {
                return false;
            }
            if (this.AfterExp != characterChange.AfterExp) {
                return false;
            }
            return true;
        }
        
        public class CharacterChangeEqualityComparer : EqualityComparer<CharacterChange>
        {
            public CharacterChangeEqualityComparer()
            {
            }    
            
            public override bool Equals(CharacterChange v1, CharacterChange v2)
            {
                return v1.EqualsValue(v2);
            }
            
            /// <summary>
            /// Hashes Id alone, using 0 for a null Id. This is consistent with Equals because equal
            /// changes always share an Id.
            /// </summary>
            public override int GetHashCode(CharacterChange characterChange)
            {
                return characterChange.Id == null ? 0 : characterChange.Id.GetHashCode();
            }
        }
    }
}

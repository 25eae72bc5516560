/*
 * Holds the five skill ids a character uses for its attack slots and compares sets by value.
 * EqualsValue requires all five strings to match. The nested comparer pairs that check with a hash
 * that mixes all five ids, so skill sets can key dictionaries or be deduplicated in a HashSet.
 */
using System.Collections.Generic;
using MsgPack;

namespace Galvezo.Network.Rpc {
    public class CharacterSkillSet {
        [Galvezo.Network.MsgPack.SerializeInfo("NormalAttackSkillId")]
        public string NormalAttackSkillId { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("SpecialAttackSkillId")]
        public string SpecialAttackSkillId { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("FlickSkillId")]
        public string FlickSkillId { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("PvPFlickSkillId")]
        public string PvPFlickSkillId { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("ChangingAttackSkillId")]
        public string ChangingAttackSkillId { get; set; }

        /// <summary>
        /// Uses ordinal string comparison for each slot, and null matches only null. The argument
        /// must be non-null.
        /// </summary>
        public bool EqualsValue(CharacterSkillSet characterSkillSet) {
            if (this.NormalAttackSkillId != characterSkillSet.NormalAttackSkillId) {
                return false;
            }
            if (this.SpecialAttackSkillId != characterSkillSet.SpecialAttackSkillId) {
                return false;
            }
            if (this.FlickSkillId != characterSkillSet.FlickSkillId) {
                return false;
            }
            if (this.PvPFlickSkillId != characterSkillSet.PvPFlickSkillId) {
                return false;
            }
            if (this.ChangingAttackSkillId != characterSkillSet.ChangingAttackSkillId) {
                return false;
            }
            return true;
        }
        
        public class CharacterSkillSetEqualityComparer : EqualityComparer<CharacterSkillSet>
        {
            public CharacterSkillSetEqualityComparer()
            {
            }    
            
            public override bool Equals(CharacterSkillSet v1, CharacterSkillSet v2)
            {
                return v1.EqualsValue(v2);
            }
            
            public override int GetHashCode(CharacterSkillSet characterSkillSet)
            {
                // Combines the five ids with a 17/31 multiply-add.
                // EqualityComparer<string>.Default returns 0 for null, so no explicit null checks
                // are needed. Example: with all five ids null, the value goes 17, 527, 16337,
                // 506447, 15699857, 486695567.
                EqualityComparer<string> c = EqualityComparer<string>.Default;
                // unchecked guarantees the multiply-add wraps around instead of throwing, even if
                // the project is compiled with overflow checking and long ids push the value past
                // int range.
                unchecked {
                    int hash = 17;
                    hash = hash * 31 + c.GetHashCode(characterSkillSet.NormalAttackSkillId);
                    hash = hash * 31 + c.GetHashCode(characterSkillSet.SpecialAttackSkillId);
                    hash = hash * 31 + c.GetHashCode(characterSkillSet.FlickSkillId);
                    hash = hash * 31 + c.GetHashCode(characterSkillSet.PvPFlickSkillId);
                    hash = hash * 31 + c.GetHashCode(characterSkillSet.ChangingAttackSkillId);
                    return hash;
                }
            }
        }
    }
}

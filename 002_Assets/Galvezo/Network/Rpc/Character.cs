/*
 * Holds a character record as it travels over the RPC layer, with identity, growth, skill, trait,
 * status and equipped-card fields, and compares two records by value. EqualsValue walks the
 * properties in declaration order and stops at the first difference. It hands nested objects to
 * CharacterSkillSet.EqualsValue, CharacterStatus.EqualsValue and an EquippedSkillCard comparer.
 * The nested CharacterEqualityComparer makes that value comparison available to collections and
 * LINQ, and it hashes only on Id so that any two records EqualsValue accepts land in the same
 * bucket.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MsgPack;

namespace Galvezo.Network.Rpc {
    public class Character {
        [Galvezo.Network.MsgPack.SerializeInfo("Id")]
        public string Id { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("MasterId")]
        public string MasterId { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("NameId")]
        public string NameId { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("Rarity")]
        public int Rarity { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("Icon")]
        public string Icon { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("Level")]
        public int Level { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("LimitBreakingLevel")]
        public int LimitBreakingLevel { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("ExperiencePoint")]
        public int ExperiencePoint { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("AwakenLevel")]
        public int AwakenLevel { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("SkillSet")]
        public CharacterSkillSet SkillSet { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("Mastery")]
        public string Mastery { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("FinishId")]
        public string FinishId { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("Gokui1Id")]
        public string Gokui1Id { get; set; }
        /// <summary>
        /// Nullable, so EqualsValue treats an absent point value as different from 0; the same
        /// holds for Gokui2Point and Gokui3Point.
        /// </summary>
        [Galvezo.Network.MsgPack.SerializeInfo("Gokui1Point")]
        public int? Gokui1Point { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("Gokui2Id")]
        public string Gokui2Id { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("Gokui2Point")]
        public int? Gokui2Point { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("Gokui3Id")]
        public string Gokui3Id { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("Gokui3Point")]
        public int? Gokui3Point { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("JankenAttribute")]
        public string JankenAttribute { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("NenType")]
        public string NenType { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("AffiliatedPersonId")]
        public string AffiliatedPersonId { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("AffiliatedGroup1Id")]
        public string AffiliatedGroup1Id { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("AffiliatedGroup2Id")]
        public string AffiliatedGroup2Id { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("AffiliatedGroup3Id")]
        public string AffiliatedGroup3Id { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("Status")]
        public CharacterStatus Status { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("AppearanceId")]
        public string AppearanceId { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("SkillCards")]
        public List<EquippedSkillCard> SkillCards { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("GotAt")]
        public int GotAt { get; set; }

        /// <summary>
        /// Returns true only when every property matches. The argument must be non-null, because
        /// its members are read without a check. String properties use C#'s ordinal value
        /// comparison, so null and empty differ. Example: two records equal except for Level 10
        /// versus 11 return false at the Level check and never reach the nested objects.
        /// </summary>
        public bool EqualsValue(Character character) {
            if (this.Id != character.Id) {
                return false;
            }
            if (this.MasterId != character.MasterId) {
                return false;
            }
            if (this.NameId != character.NameId) {
                return false;
            }
            if (this.Rarity != character.Rarity) {
                return false;
            }
            if (this.Icon != character.Icon) {
                return false;
            }
            if (this.Level != character.Level) {
                return false;
            }
            if (this.LimitBreakingLevel != character.LimitBreakingLevel) {
                return false;
            }
            if (this.ExperiencePoint != character.ExperiencePoint) {
                return false;
            }
            if (this.AwakenLevel != character.AwakenLevel) {
                return false;
            }
            // Null-aware nested comparison: both null counts as equal and exactly one null as
            // different. Only when both exist does the work go to CharacterSkillSet.EqualsValue,
            // which reads its argument's members directly.
            if (this.SkillSet == null) {
                if (character.SkillSet != null) {
                    return false;
                }
            }
            else {
                if (character.SkillSet == null) {
                    return false;
                }
                if (!this.SkillSet.EqualsValue(character.SkillSet)) {
                    return false;
                }
            }
            if (this.Mastery != character.Mastery) {
                return false;
            }
            if (this.FinishId != character.FinishId) {
                return false;
            }
            if (this.Gokui1Id != character.Gokui1Id) {
                return false;
            }
            // Compares nullable points by both value and presence. GetValueOrDefault alone would
            // treat null and 0 as equal, so the HasValue test separates them. Example: null versus
            // 0 gives 0 == 0 for the values, but HasValue is false versus true, so the method
            // returns false.
            if (this.Gokui1Point.GetValueOrDefault() != character.Gokui1Point.GetValueOrDefault() || this.Gokui1Point.HasValue != character.Gokui1Point.HasValue) {
                return false;
            }
            if (this.Gokui2Id != character.Gokui2Id) {
                return false;
            }
            if (this.Gokui2Point.GetValueOrDefault() != character.Gokui2Point.GetValueOrDefault() || this.Gokui2Point.HasValue != character.Gokui2Point.HasValue) {
                return false;
            }
            if (this.Gokui3Id != character.Gokui3Id) {
                return false;
            }
            if (this.Gokui3Point.GetValueOrDefault() != character.Gokui3Point.GetValueOrDefault() || this.Gokui3Point.HasValue != character.Gokui3Point.HasValue) {
                return false;
            }
            if (this.JankenAttribute != character.JankenAttribute) {
                return false;
            }
            if (this.NenType != character.NenType) {
                return false;
            }
            if (this.AffiliatedPersonId != character.AffiliatedPersonId) {
                return false;
            }
            if (this.AffiliatedGroup1Id != character.AffiliatedGroup1Id) {
                return false;
            }
            if (this.AffiliatedGroup2Id != character.AffiliatedGroup2Id) {
                return false;
            }
            if (this.AffiliatedGroup3Id != character.AffiliatedGroup3Id) {
                return false;
            }
            // Same null pattern as SkillSet, then CharacterStatus.EqualsValue, which compares its
            // float stats exactly.
            if (this.Status == null) {
                if (character.Status != null) {
                    return false;
                }
            }
            else {
                if (character.Status == null) {
                    return false;
                }
                if (!this.Status.EqualsValue(character.Status)) {
                    return false;
                }
            }
            if (this.AppearanceId != character.AppearanceId) {
                return false;
            }
            // The lists count as equal only if both are null, or both exist and SequenceEqual
            // finds the same length and pairwise-equal cards in the same order. For example, [A,
            // B] versus [B, A] returns false.
            if (this.SkillCards == null) {
                if (character.SkillCards != null) {
                    return false;
                }
            }
            else {
                if (character.SkillCards == null) {
                    return false;
                }
                // A new EquippedSkillCardEqualityComparer is built on each call, so cards are
                // judged by that comparer rather than by reference.
                if (!this.SkillCards.SequenceEqual<EquippedSkillCard>(character.SkillCards, new EquippedSkillCard.EquippedSkillCardEqualityComparer())) {
                	return false;
                }
            }
            if (this.GotAt != character.GotAt) {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Lets Dictionary, HashSet or LINQ use EqualsValue instead of reference equality.
        /// </summary>
        public class CharacterEqualityComparer : EqualityComparer<Character>
        {
            public CharacterEqualityComparer()
            {
            }    
            
            /// <summary>
            /// Calls EqualsValue on v1, so v1 is expected to be non-null.
            /// </summary>
            public override bool Equals(Character v1, Character v2)
            {
                return v1.EqualsValue(v2);
            }
            
            /// <summary>
            /// Hashes Id alone, using 0 for a null Id. This stays consistent with Equals because
            /// records that compare equal share the same Id; records that differ only in other
            /// fields simply share a bucket.
            /// </summary>
            public override int GetHashCode(Character character)
            {
                return character.Id == null ? 0 : character.Id.GetHashCode();
            }
        }
    }
}

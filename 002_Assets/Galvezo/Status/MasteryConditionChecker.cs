/*
 * Decides whether a grant condition applies to a network character record. The condition's Type
 * selects one of three groups: C matches the character's master id, B its affiliated person, and A
 * any of the rarity, nen, janken or affiliated group lists. An empty requirement in C or B, or an
 * A whose lists are all empty, accepts every character, and any other type rejects.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace Galvezo.Status
{
    public static class MasteryConditionChecker
    {
        public static bool CheckMasteryCondition(Network.Rpc.Character character, GrantCondition condition)
        {
            if (condition.Type == GrantType.C)
            {
                // The cast relies on Type agreeing with the runtime class; a mismatch throws
                // InvalidCastException.
                var cCondition = (GrantConditionGroupC)condition;
                if (string.IsNullOrEmpty(cCondition.characterId))
                    return true;
                return cCondition.characterId == character.MasterId;
            }
            if (condition.Type == GrantType.B)
            {
                var bCondition = (GrantConditionGroupB)condition;
                if (string.IsNullOrEmpty(bCondition.affiliatePersonCondition.Value))
                    return true;
                return bCondition.affiliatePersonCondition.Value == character.AffiliatedPersonId;
            }
            if (condition.Type == GrantType.A)
            {
                var aCondition = (GrantConditionGroupA)condition;

                if (aCondition.rarityCondition.Count == 0
                    && aCondition.nenCondition.Count == 0
                    && aCondition.jankenCondition.Count == 0
                    && aCondition.affiliateGroupCondition.Count == 0)
                    return true;

                // Raw character fields are converted to the enum types the condition lists hold
                // before comparing.
                var characterRarity = Generic.Deserializer.ToCharacterRarity(character.Rarity);
                var nenAttribute = Generic.Deserializer.ToNen(character.NenType);
                var jankenAttribute = Generic.Deserializer.ToJanken(character.JankenAttribute);

                // A match in any single list is enough. Example: the rarity list holds a rarity
                // the character lacks and the nen list is empty, but the janken list contains the
                // character's janken, so the result is true. An empty list contributes false here.
                return CheckRarityCondition(characterRarity, aCondition.rarityCondition) ||
                    CheckNenCondition(nenAttribute, aCondition.nenCondition) ||
                    CheckJankenCondition(jankenAttribute, aCondition.jankenCondition) ||
                    CheckAffiliatedGroupCondition(character, aCondition.affiliateGroupCondition);
            }
            return false;
        }

        private static bool CheckRarityCondition(SolteRex.CharacterRarity rarity, List<SolteRex.CharacterRarity> conditions)
        {
            if(conditions.Count > 0)
                return conditions.Contains(rarity);
            return false;
        }

        private static bool CheckNenCondition(SolteRex.NenAttribute nen, List<SolteRex.NenAttribute> conditions)
        {
            if (conditions.Count > 0)
                return conditions.Contains(nen);
            return false;
        }

        private static bool CheckJankenCondition(SolteRex.JankenAttribute janken, List<SolteRex.JankenAttribute> conditions)
        {
            if (conditions.Count > 0)
                return conditions.Contains(janken);
            return false;
        }

        /// <summary>
        /// True when any listed group id equals one of the character's three group slots. An empty
        /// list returns false. A character whose slots are all empty returns false on the first
        /// iteration, and empty slots are skipped so they never match.
        /// </summary>
        private static bool CheckAffiliatedGroupCondition(Network.Rpc.Character character, List<SolteRex.AffiliatedGroupId> conditions)
        {
            foreach(var condition in conditions)
            {
                if (string.IsNullOrEmpty(character.AffiliatedGroup1Id) &&
                    string.IsNullOrEmpty(character.AffiliatedGroup2Id) &&
                    string.IsNullOrEmpty(character.AffiliatedGroup3Id))
                    return false;

                if (!string.IsNullOrEmpty(character.AffiliatedGroup1Id) && character.AffiliatedGroup1Id == condition.Value)
                    return true;

                if (!string.IsNullOrEmpty(character.AffiliatedGroup2Id) && character.AffiliatedGroup2Id == condition.Value)
                    return true;

                if (!string.IsNullOrEmpty(character.AffiliatedGroup3Id) && character.AffiliatedGroup3Id == condition.Value)
                    return true;
            }
            return false;
        }
    }
}

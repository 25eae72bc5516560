/*
 * Data classes for a mastery: its message ids, combat power value and enchants, with a grant
 * condition on each enchant. GrantCondition has three subclasses, and Type says which one an
 * instance is, so callers can switch on Type and cast.
 */
using SolteRex;
using System.Collections.Generic;

namespace Galvezo
{
    /// <summary>
    /// 修行設定
    /// </summary>
    public class MasterySetting
    {
        public MasteryId id;
        public string nameId;
        public string descriptionId;
        public List<MasteryEnchantSetting> enchants;
        public float totalCombatPowerCorrectionBaseValue;
    }

    /// <summary>
    /// 修行する技設定
    /// </summary>
    public class MasteryEnchantSetting
    {
        public EnchantID enchantId;
        public string messageId;
        /// <summary>
        /// Holds the record's grantObject number unchanged.
        /// </summary>
        public int grantTarget;
        public GrantCondition grantCondition;
    }

    public abstract class GrantCondition
    {
        public GrantType Type;
    }

    public class GrantConditionGroupA : GrantCondition
    {
        public List<CharacterRarity> rarityCondition;
        public List<NenAttribute> nenCondition;
        public List<JankenAttribute> jankenCondition;
        public List<AffiliatedGroupId> affiliateGroupCondition;
    }
    public class GrantConditionGroupB : GrantCondition
    {
        public AffiliatedPersonId affiliatePersonCondition;
    }
    public class GrantConditionGroupC : GrantCondition
    {
        public string characterId;
    }
}

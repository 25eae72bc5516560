/*
 * Groups the combat-power coefficient holders: one status coefficient holder and two skill-level
 * coefficient tables, one for characters and one for cards. Clear resets all three. The two
 * skill-level lookups differ only in how they turn their argument into a table level.
 */
namespace Galvezo.Generic.CombatPower
{
    public class SettingHolderBundle
    {
        private StatusCoefficientSettingHolder status;
        private SkillLevelCoefficientSettingHolder characterSkillLevel;
        private SkillLevelCoefficientSettingHolder cardSkillLevel;

        public SettingHolderBundle
        (
            StatusCoefficientSettingHolder status,
            SkillLevelCoefficientSettingHolder characterSkillLevel,
            SkillLevelCoefficientSettingHolder cardSkillLevel
        )
        {
            this.status = status;
            this.characterSkillLevel = characterSkillLevel;
            this.cardSkillLevel = cardSkillLevel;
        }

        public CombatPowerStatusCoefficient StatusCoefficient
        {
            get { return status.Coefficient; }
        }

        public void Clear()
        {
            status.Clear();
            characterSkillLevel.Clear();
            cardSkillLevel.Clear();
        }

        /// <summary>
        /// The awaken level is shifted up by one before lookup, so awaken level 0 reads the table
        /// entry for level 1. A level absent from the table yields 0.
        /// </summary>
        public float GetCharacterSkillLevelCoef(int awakenLevel)
        {
            return characterSkillLevel.GetCoefficient(awakenLevel + 1);
        }

        /// <summary>
        /// The card skill level is used as the table key unchanged.
        /// </summary>
        public float GetCardSkillLevelCoef(int skillLevel)
        {
            return cardSkillLevel.GetCoefficient(skillLevel);
        }
    }
}

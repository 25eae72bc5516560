/*
 * Holds the combat-power coefficients: eight status weights in one object, and a
 * level-to-coefficient table for skill levels.
 */
using System.Collections.Generic;

namespace Galvezo
{
    public class CombatPowerStatusCoefficient
    {
        public float maxHp;
        public float maxAuraPoint;
        public float hpRecovery;
        public float apRecovery;
        public float attack;
        public float defense;
        public float criticalRate;
        public float movingSpeed;
    }

    public class CombatPowerSkillLevelCoefficient
    {
        /// <summary>
        /// Filled by SkillLevelCoefficientDeserializer; levels missing from it read as 0 through
        /// SkillLevelCoefficientSettingHolder.GetCoefficient.
        /// </summary>
        public Dictionary<int, float> coefficient;
    }
}

/*
 * Single-setting holder for a level-to-coefficient table, filled by
 * SkillLevelCoefficientDeserializer.
 */
namespace Galvezo.Generic.CombatPower
{
    public class SkillLevelCoefficientSettingHolder : AbstractSingleSettingHolder<CombatPowerSkillLevelCoefficient>
    {
        public SkillLevelCoefficientSettingHolder(string key) : base(key, new SkillLevelCoefficientDeserializer())
        {
        }

        /// <summary>
        /// A level with no entry returns 0 instead of throwing. For example, asking for level 7
        /// when the table stops at 5 gives a coefficient of 0.
        /// </summary>
        public float GetCoefficient(int level)
        {
            if(!Cache.coefficient.ContainsKey(level))
            {
                return 0;
            }
            return Cache.coefficient[level];
        }
    }
}

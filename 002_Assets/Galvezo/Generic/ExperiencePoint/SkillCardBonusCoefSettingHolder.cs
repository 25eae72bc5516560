/*
 * Holds the loaded skill-card bonus coefficients and exposes them unchanged through
 * BonusCoeficient, which SettingHolderBundle passes into the skill-card exp calculation.
 */
namespace Galvezo.Generic.ExperiencePoint
{
    public class SkillCardBonusCoefSettingHolder : AbstractSingleSettingHolder<SkillCardBonusCoeficient>
    {
        public SkillCardBonusCoefSettingHolder(string key) : base(key, new SkillCardBounusCoefDeserializer())
        { }

        public SkillCardBonusCoeficient BonusCoeficient { get { return Cache; } }
    }
}

/*
 * Computes the exp a skill card grants from its rarity's base exp, its accumulated exp and the
 * bonus rates.
 */
using SolteRex;
using UnityEngine;

namespace Galvezo.Generic.ExperiencePoint
{
    public class SkillCardSettingHolder : AbstractSingleSettingHolder<SkillCardExperiencePointCoefficient>
    {
        public SkillCardSettingHolder(string key) : base(key, new SkillCardCoefficientDeserializer())
        { }

        public int CalculateSkillCardObtainExp(int totalExp, SkillCardRarity rarity, SkillCardClassification classification, SkillCardBonusCoeficient bonusCoeficient)
        {
            // Take base 100, total 50, normal rate 0.1 and material rate 2. Material gives
            // ceil((100 + 5) * 2) = 210; other classifications use 1 and give 105. An unlisted
            // rarity throws KeyNotFoundException.
            var bonnus = classification == SkillCardClassification.Material ? bonusCoeficient.materialBonusCoefficient : 1;
            return Mathf.CeilToInt((Cache.rarityObtainBaseExp[rarity] + totalExp * bonusCoeficient.normalBonusCoefficient) * bonnus);
        }
    }
}

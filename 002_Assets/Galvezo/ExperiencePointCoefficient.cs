/*
 * Plain data for experience coefficients: rq and i feed the per-level formula, a rarity map gives
 * base exp, and two bonus multipliers.
 */
using SolteRex;
using System.Collections.Generic;

namespace Galvezo
{
    public class ExperiencePointCoefficient
    {
        public int rq;
        public float i;
    }

    public class SkillCardExperiencePointCoefficient
    {
        public Dictionary<SkillCardRarity, int> rarityObtainBaseExp;
    }

    public class SkillCardBonusCoeficient
    {
        public float normalBonusCoefficient;
        public float materialBonusCoefficient;
    }
}

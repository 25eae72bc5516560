/*
 * Computes character and skill-card experience figures from two per-level formula holders and the
 * skill-card rarity and bonus holders. Per-level needs come from the category's
 * BaseCoefficientSettingHolder. Totals sum those needs, and the reverse lookup subtracts them
 * level by level. Skill-card obtain exp adds the card's total exp to its current exp and hands the
 * result to SkillCardSettingHolder with the bonus coefficients.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Galvezo.Generic.ExperiencePoint
{
    public class SettingHolderBundle
    {
        private SkillCardSettingHolder skillCardCoefficient;
        private SkillCardBonusCoefSettingHolder skillCardBonusCoefficient;
        /// <summary>
        /// Seeded with null for both categories so Clear can skip a holder that was never set. The
        /// constructor fills both entries.
        /// </summary>
        private Dictionary<Category, BaseCoefficientSettingHolder> coefficients = new Dictionary<Category, BaseCoefficientSettingHolder>()
        {
            { Category.Character, null },
            { Category.SkillCard, null },
        };

        public SettingHolderBundle(
            BaseCoefficientSettingHolder characterBase, BaseCoefficientSettingHolder skillCardBase,
            SkillCardSettingHolder skillCardRarity, SkillCardBonusCoefSettingHolder skillBonus)
        {
            coefficients[Category.Character] = characterBase;
            coefficients[Category.SkillCard] = skillCardBase;
            skillCardCoefficient = skillCardRarity;
            skillCardBonusCoefficient = skillBonus;

        }

        public void Clear()
        {
            foreach (var pair in coefficients)
            {
                if (pair.Value != null)
                {
                    pair.Value.Clear();
                }
            }
            skillCardCoefficient.Clear();
            skillCardBonusCoefficient.Clear();
        }

        private int CalculateInternal(Category category, int level)
        {
            return coefficients[category].Calculate(level);
        }

        /// <summary>
        /// Sums the needs for levels 1 to level - 1. With needs 17 and 33 for levels 1 and 2, level
        /// 3 gives 50, and level 1 or below gives 0.
        /// </summary>
        private int CalculateTotalExperiencePoint(Category category, int level)
        {
            if (level <= 1)
            {
                return 0;
            }

            var result = 0;
            for (var lv = 1; lv < level; lv++)
            {
                result += CalculateInternal(category, lv);
            }
            return result;
        }

        /// <summary>
        /// Subtracts each level's need until the remainder goes negative. With needs 17 and 33, 40
        /// exp gives 40 - 17 = 23, then 23 - 33 &lt; 0, so level 2. Exactly 50 leaves 0 and reaches
        /// level 3.
        /// </summary>
        private int CalculateGiveExpLevel(Category category, int giveExp)
        {
            var level = 1;
            while (true)
            {
                giveExp -= CalculateInternal(category, level);
                if (giveExp < 0)
                {
                    break;
                }
                level += 1;
            }
            return level;
        }

        public int CalculateNeedCharacterExperiencePoint(int level)
        {
            return CalculateInternal(Category.Character, level);
        }

        public int CalculateNeedSkillCardExperiencePoint(int level)
        {
            return CalculateInternal(Category.SkillCard, level);
        }

        public int CalculateTotalCharacterExperiencePoint(int level)
        {
            return CalculateTotalExperiencePoint(Category.Character, level);
        }

        public int CalculateTotalSkillCardExperiencePoint(int level)
        {
            return CalculateTotalExperiencePoint(Category.SkillCard, level);
        }

        public int CalculateGiveExpCharacterLevel(int giveExp)
        {
            return CalculateGiveExpLevel(Category.Character, giveExp);
        }

        public int CalculateGiveExpSkillCardLevel(int giveExp)
        {
            return CalculateGiveExpLevel(Category.SkillCard, giveExp);
        }

        public int CalculateSkillCardObtainExp(SolteRex.SkillCardRarity rarity, SolteRex.SkillCardClassification classification, int level, int currentExp)
        {
            // The card's accumulated exp is the total needed to reach its level plus the exp
            // already gained within that level.
            var totalExp = CalculateTotalSkillCardExperiencePoint(level) + currentExp;
            return skillCardCoefficient.CalculateSkillCardObtainExp(totalExp, rarity, classification, skillCardBonusCoefficient.BonusCoeficient);
        }

        private enum Category { Character, SkillCard}
    }
}

/*
 * Holds the selection for skill card strengthening: one base card and an observable list of
 * material cards, and derives results from them through the master settings and experience tables
 * in Locator. Clearing the base also clears the materials. The calculations that read the base
 * return zero or false when none is selected, except CalcSimulationLevel, which needs a base. The
 * list is exposed read-only, so changes go through SelectMaterial, ClearMaterials or SetBase.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Galvezo.UI.Strengthening.SkillCard
{
    using Network.Rpc;
    using Utility;

    class CardStrengthener
    {
        /// <summary>
        /// ベースカード情報
        /// </summary>
        SkillCard baseCard;
        public SkillCard BaseCard
        {
            get { return baseCard; }
        }

        /// <summary>
        /// 素材カード
        /// </summary>
        readonly ReactiveCollection<SkillCard> materials = new ReactiveCollection<SkillCard>();
        public IReadOnlyReactiveCollection<SkillCard> Materials
        {
            get { return materials; }
        }

        /// <summary>
        /// ベースからを選択しているか
        /// </summary>
        public bool IsBaseSelected
        {
            get { return baseCard != null; }
        }

        /// <summary>
        /// 合成可能かどうか
        /// </summary>
        public bool Synthesizable
        {
            get { return IsBaseSelected && materials.Count > 0; }
        }

        public void SetBase(SkillCard baseCard)
        {
            // Setting the same base again does nothing, so its materials stay.
            if (this.baseCard == baseCard)
            {
                return;
            }

            this.baseCard = baseCard;
            // Materials belong to a base, so deselecting the base drops them all.
            if (this.baseCard == null)
            {
                materials.Clear();
            }
        }

        public bool ContainsMaterial(SkillCard card)
        {
            return materials.Contains(card);
        }

        /// <summary>
        /// Toggles the card: one already chosen is removed, otherwise it is appended, so list order
        /// is pick order.
        /// </summary>
        public void SelectMaterial(SkillCard card)
        {
            if (materials.Contains(card))
            {
                materials.Remove(card);
            }
            else
            {
                materials.Add(card);
            }
        }

        public void ClearMaterials()
        {
            materials.Clear();
        }

        public int MaterialIndexOf(SkillCard material)
        {
            return materials.IndexOf(material);
        }

        /// <summary>
        /// シミュレート後のスキル強化レベル
        /// </summary>
        public int CalcSimulationLevel()
        {
            var experiencePoint = Locator.Instance.ExperiencePoint;
            var skillCard = Locator.Instance.SkillCard;

            var setting = skillCard.GetOrDefault(new SolteRex.SkillCardId(baseCard.MasterSkillCardId));
            // Dereferences baseCard, so IsBaseSelected must hold; progress is made cumulative
            // before the materials' gain is added, and the result is capped at the card's limit
            // level.
            var totalExp = experiencePoint.CalculateTotalSkillCardExperiencePoint(baseCard.CurrentLevel) + baseCard.ExperiencePoint;
            var totalObtainExp = totalExp + CalcTotalObtainExp();
            return Mathf.Min(experiencePoint.CalculateGiveExpSkillCardLevel(totalObtainExp), setting.classification.GetLimitLevel());
        }

        /// <summary>
        /// 素材から得られる経験値の合計
        /// </summary>
        public int CalcTotalObtainExp()
        {
            if (!IsBaseSelected)
            {
                return 0;
            }

            // Each material's gain comes from its rarity, classification, level and experience;
            // the sum is scaled by the campaign rate at the synchronized current time and rounded
            // up, so 101 at a rate of 1.5 becomes 152.
            var totalObtainExp = materials.Sum(material =>
            {
                var setting = Locator.Instance.SkillCard.GetOrDefault(new SolteRex.SkillCardId(material.MasterSkillCardId));
                return Locator.Instance.ExperiencePoint.CalculateSkillCardObtainExp(setting.rarity, setting.classification, material.CurrentLevel, material.ExperiencePoint);
            });

            // 経験値UPキャンペーンをかける
            return Mathf.CeilToInt(totalObtainExp * Locator.Instance.Campaign.GetRate(CampaignType.SceneCartStregtheningExp, TimeSynchronizer.Now));
        }

        /// <summary>
        /// スキルレベルアップチャンスの数を数える
        /// </summary>
        public int CountTotalSkillLevelUpChance()
        {
            if (!IsBaseSelected)
            {
                return 0;
            }
            
            // A material counts as one chance when it has the base's skill id or is a Wild card,
            // and a card that matches both still counts once.
            return materials.Count(material =>
            {
                var baseData = Locator.Instance.SkillCard.GetOrDefault(new SolteRex.SkillCardId(BaseCard.MasterSkillCardId));
                var materialData = Locator.Instance.SkillCard.GetOrDefault(new SolteRex.SkillCardId(material.MasterSkillCardId));
                var sameSkill = materialData.skillId == baseData.skillId;
                var wildCard = materialData.classification == SolteRex.SkillCardClassification.Wild;

                return sameSkill | wildCard;
            });
        }

        /// <summary>
        /// ベースと同じカードが素材に含まれているか
        /// </summary>
        public bool ContainsSameCardInMaterial()
        {
            if (!IsBaseSelected)
            {
                return false;
            }

            // Matches on master id, so another copy of the same kind of card counts too.
            return materials.Any(x => x.MasterSkillCardId == baseCard.MasterSkillCardId);
        }
    }
}

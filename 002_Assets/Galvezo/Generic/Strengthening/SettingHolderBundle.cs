/*
 * Groups the three strengthening holders behind one object: normal materials, limit break
 * materials and limit break costs. Reads pass straight through to the matching holder, and Clear
 * empties all three together so none keeps data the others dropped.
 */
using System.Collections.Generic;
using Galvezo.Network.Rpc;
using SolteRex;

namespace Galvezo.Generic.Strengthening
{
    /// <summary>
    /// 強化に関する設定値を管理するクラス
    /// </summary>
    public class SettingHolderBundle
    {
        private NormalMaterialSettingHolder        normalMaterial;
        private LimitBreakMaterialSettingHolder    limitBreakMaterial;
        private LimitBreakCostSettingHolder                limitBreakCost;

        /// <summary>
        /// Read through the holders on each access, so they follow later loads and clears.
        /// </summary>
        public IEnumerable<StrengtheningMaterialSetting> NormalMaterials => normalMaterial.Settings;
        public IEnumerable<LimitBreakMaterialSetting> LimitBreakMaterialSettings => limitBreakMaterial.Settings;

        public SettingHolderBundle(
            NormalMaterialSettingHolder normalMaterial,
            LimitBreakMaterialSettingHolder limitBreakMaterial,
            LimitBreakCostSettingHolder limitBreakCost)
        {
            this.normalMaterial = normalMaterial;
            this.limitBreakMaterial = limitBreakMaterial;
            this.limitBreakCost = limitBreakCost;
        }
        public void Clear()
        {
            normalMaterial.Clear();
            limitBreakMaterial.Clear();
            limitBreakCost.Clear();
        }


        /// <summary>
        /// 念属性から消費する限界突破素材の取得
        /// </summary>
        public IEnumerable<LimitBreakMaterialSetting> GetOrDefaultLimitBreakMaterials(NenAttribute nen)
            => limitBreakMaterial.GetMaterials(nen);

        /// <summary>
        /// Gives the first cost row matching both rarity and level, or the default value when none
        /// matches.
        /// </summary>
        public LevelUpCostSetting GetOrDefaultLimitBreakCost(CharacterRarity rarity, int limitBreakLevel)
            => limitBreakCost.GetOrDefault(rarity, limitBreakLevel);
    }
}

/*
 * Combines the small, medium and large MaterialItem rows into one selection for strengthening.
 * Setup takes each row's exp and gold from the normal-material master list, stores the money and
 * the gold and exp rates, and resets the rows. Every row count change then goes through
 * OnChangedMaterialCount, which redraws the gold total, fires both callbacks and refreshes all
 * rows' buttons. AutoSelect fills the rows greedily toward CalcTotalNeedExpToMaxLevel, which must
 * be set before it is called.
 */
using Galvezo;
using Galvezo.Generic.Strengthening;
using Galvezo.Models.Player;
using Galvezo.Utility;
using SolteRex;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

namespace Galvezo.UI.Strengthening.Character
{
    public class MaterialSelector : MonoBehaviour
    {
        [SerializeField]
        MaterialItem smallItem;
        public MaterialItem Small { get { return smallItem; }}
        [SerializeField]
        MaterialItem mediumItem;
        public MaterialItem Medium { get { return mediumItem; } }
        [SerializeField]
        MaterialItem largeItem;
        public MaterialItem Large { get { return largeItem; }}
        [SerializeField]
        SyncText needsGold;
        /// <summary>
        /// Used by CanStrength and the gold text color; AutoSelect reads the player's current gold
        /// instead.
        /// </summary>
        int money;
        private float goldRate = 1f;
        private float expRate = 1f;
        public bool CanStrength
        {
            get
            {
                // Needs at least one item selected and a total gold cost within the money passed
                // to Setup.
                return (NeedsTotalGold <= money) && (smallItem.SelectCount > 0 || mediumItem.SelectCount > 0 || largeItem.SelectCount > 0);
            }
        }

        System.Action onChangeGold;
        public System.Action onChangeSelectMaterial = () => { };

        private System.Func<bool> _canAddMaterial;
        public System.Func<bool> CanAddMaterial
        {
            get
            {
                return _canAddMaterial;
            }
            set
            {
                // The same check goes to all three rows, where Plus and the button states use it.
                _canAddMaterial = value;
                smallItem.canAddMaterial = _canAddMaterial;
                mediumItem.canAddMaterial = _canAddMaterial;
                largeItem.canAddMaterial = _canAddMaterial;
            }
        }
        /// <summary>
        /// Exp is rounded up and gold rounded down after scaling: 7 exp at rate 1.5 gives 10.5, so
        /// 11; 301 gold at rate 0.5 gives 150.5, so 150.
        /// </summary>
        public int ObtainTotalExp { get { return Mathf.CeilToInt((smallItem.ObtainTotalExp + mediumItem.ObtainTotalExp + largeItem.ObtainTotalExp) * expRate); } }
        public int NeedsTotalGold { get { return Mathf.FloorToInt((smallItem.NeedsTotalGold + mediumItem.NeedsTotalGold + largeItem.NeedsTotalGold) * goldRate); } }
        public System.Func<int> CalcTotalNeedExpToMaxLevel;

        void Awake()
        {
            // Subscribed here and removed in OnDestroy, so row changes reach this selector for its
            // whole lifetime.
            smallItem.onChangedCount += OnChangedMaterialCount;
            mediumItem.onChangedCount += OnChangedMaterialCount;
            largeItem.onChangedCount += OnChangedMaterialCount;
        }

        public void Setup(Dictionary<string, int> materials, int money, float goldRate, float expRate, System.Action onGoldChange)
        {
            this.money = money;
            this.goldRate = goldRate;
            this.expRate = expRate;
            // Assigned before Reset below, because Reset calls OnChangedMaterialCount, which
            // invokes it.
            this.onChangeGold = onGoldChange;
            // ToDictionary throws on duplicate ids, and the three lookups below throw if an id is
            // missing from the master list.
            var dict = Locator.Instance.Strengthening.NormalMaterials.ToDictionary(k => k.id, v => v);
            var small = Galvezo.Generic.Strengthening.MaterialId.SmallMaterialId;
            var mid = Galvezo.Generic.Strengthening.MaterialId.MediumMaterialId;
            var large = Galvezo.Generic.Strengthening.MaterialId.LargeMaterialId;
            MaterialSetup(smallItem, small, materials, dict[small]);
            MaterialSetup(mediumItem, mid, materials, dict[mid]);
            MaterialSetup(largeItem, large, materials, dict[large]);
            Reset();
        }

        void MaterialSetup(MaterialItem item, string id, Dictionary<string, int> materials, StrengtheningMaterialSetting setting)
        {
            // Materials absent from the owned dictionary count as zero.
            int count = materials.ContainsKey(id) ? materials[id] : 0;
            item.Setup(id, Extensions.GetIconId(RewardType.Material, new RewardID(id)), count, setting.obtainableExperiencePoint, setting.needsGold);
        }

        public void Reset()
        {
            smallItem.Reset();
            mediumItem.Reset();
            largeItem.Reset();
            // Row Reset does not notify, so totals and buttons are refreshed here.
            OnChangedMaterialCount();
        }

        private void OnDestroy()
        {
            smallItem.onChangedCount -= OnChangedMaterialCount;
            mediumItem.onChangedCount -= OnChangedMaterialCount;
            largeItem.onChangedCount -= OnChangedMaterialCount;
        }

        void OnChangedMaterialCount()
        {
            needsGold.SyncFormat(new MessageId("Msg_Str_0130"), NeedsTotalGold.ToString());
            needsGold.color = (NeedsTotalGold <= money) ? Color.white : Color.red;
            onChangeGold();
            onChangeSelectMaterial();
            // All three rows are refreshed because they share one canAddMaterial and one gold
            // total.
            smallItem.UpdateChangeButtonView();
            mediumItem.UpdateChangeButtonView();
            largeItem.UpdateChangeButtonView();
        }

        // 自動選択
        public void AutoSelect()
        {
            // 強化必要経験値
            int rest = CalcTotalNeedExpToMaxLevel();
            // 現在の所持金
            int gold = Player.Instance.BagInformation.Gold.Value;

            // Each pass adds one item, preferring the largest one that is affordable and in stock,
            // and subtracts that item's base ObtainExp from rest. The loop ends when rest reaches
            // zero or nothing more can be added.
            while (rest > 0)
            {
                if (gold >= NeedsTotalGold + largeItem.NeedGold && largeItem.UnusedCount > 0)
                {
                    // A large item is taken only if rest exceeds the exp it gives beyond a medium,
                    // or no medium is left. With large 1000, medium 300 and rest 500, 500 is not
                    // above 700, so a medium is tried next.
                    if (rest > largeItem.ObtainExp - mediumItem.ObtainExp || mediumItem.UnusedCount <= 0)
                    {
                        largeItem.Plus();
                        rest -= largeItem.ObtainExp;
                        continue;
                    }
                }

                if (gold >= NeedsTotalGold + mediumItem.NeedGold && mediumItem.UnusedCount > 0)
                {
                    // Same rule one size down: continuing the example with small 100, rest 500 is
                    // above 300 - 100 = 200, so a medium is added and rest drops to 200. Two small
                    // items then bring it to 100 and 0.
                    if (rest > mediumItem.ObtainExp - smallItem.ObtainExp || smallItem.UnusedCount <= 0)
                    {
                        mediumItem.Plus();
                        rest -= mediumItem.ObtainExp;
                        continue;
                    }
                }

                if (gold >= NeedsTotalGold + smallItem.NeedGold && smallItem.UnusedCount > 0 && rest > 0)
                {
                    smallItem.Plus();
                    rest -= smallItem.ObtainExp;
                }
                else
                {
                    // Nothing is affordable or left to add, so the loop stops with rest still
                    // above zero.
                    break;
                }
            }
        }
    }
}

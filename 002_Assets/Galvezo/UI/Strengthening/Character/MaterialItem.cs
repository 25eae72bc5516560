/*
 * Drives one material row: a count display, plus and minus buttons, and an icon whose long tap
 * opens item details. The second Setup stores the owned count and the exp and gold per item, then
 * resets the selection. Plus, Minus and their long-tap forms change SelectCount through
 * ChangeCount, which refreshes the text and fires onChangedCount so the owner can recompute totals
 * and call UpdateChangeButtonView. canAddMaterial is set by the owner and lets it refuse
 * additions. The first Setup only shows an owned-versus-required count and leaves the selection
 * state alone.
 */
using Galvezo;
using Galvezo.Models.Player;
using Galvezo.Sound;
using Galvezo.Utility;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SolteRex;

namespace Galvezo.UI.Strengthening.Character
{
    public class MaterialItem : MonoBehaviour
    {
        private int haveCount = 0;
        private int obtainExp = 0;
        private int needsGold = 0;

        [SerializeField]
        private IconImage icon;
        [SerializeField]
        private SyncText materialCountText;

        [SerializeField]
        private Button minusButton;
        [SerializeField]
        private Button plusButton;
        [SerializeField]
        private Button itemIconButton;

        public System.Action onChangedCount = () => {};
        public string MaterialId { get; private set; }
        public int ObtainExp { get { return obtainExp; } }
        /// <summary>
        /// Totals scale with SelectCount: 3 selected at 50 exp each gives 150.
        /// </summary>
        public int ObtainTotalExp { get { return obtainExp * SelectCount; } }
        public int NeedGold { get { return needsGold; } }
        public int NeedsTotalGold { get { return needsGold * SelectCount; } }
        public int SelectCount { get; private set; }
        public int UnusedCount { get { return haveCount - SelectCount; } }
        public Func<bool> canAddMaterial;

        /// <summary>
        /// Inserts the color into the localized message; the result is then used as a format that
        /// takes the owned and used counts.
        /// </summary>
        private string GetColorFormat(string color)
        {
            string msg = Singleton<Locator>.Instance.Message.GetOrDefault(new MessageId("Msg_Str_0090"));
            return string.Format(msg, color);
        }

        static readonly MessageId countFormat = new MessageId("Msg_Str_0080");

        void Awake()
        {
            if (minusButton != null)
            {
                minusButton.onClick.AddListener(Minus);
                minusButton.onLongTap.AddListener(ForceMinus);
            }

            if (plusButton != null)
            {
                plusButton.onClick.AddListener(Plus);
                plusButton.onLongTap.AddListener(ForcePlus);
            }

            if(itemIconButton != null)
            {
                itemIconButton.onLongTap.AddListener(() => SingletonMonoBehaviour<Controller>.Instance.OpenItemDetailWindow(RewardType.Material, new RewardID(MaterialId), 0));
            }
        }

        public void Setup(string id, IconID iconId, int have, int use)
        {
            MaterialId = id;
            icon.Set(IconType.Material, iconId);
            // Red marks a shortfall: owning 2 of 3 needed shows red, and owning 3 shows white.
            string color = have >= use ? "#FFFFFF" : "#FF0000";
            materialCountText.text = string.Format(GetColorFormat(color), have, use);
            UpdateChangeButtonView();
        }

        public void Setup(string id, IconID iconId, int have, int obtainExp, int needsGold)
        {
            MaterialId = id;
            icon.Set(IconType.Material, iconId);
            this.haveCount = have;
            this.obtainExp = obtainExp;
            this.needsGold = needsGold;
            // Reset zeroes the selection without firing onChangedCount.
            Reset(); 
            UpdateChangeButtonView();
        }

        public void Reset()
        {
            SelectCount = 0;
            materialCountText.SyncFormat(countFormat, SelectCount.ToString(), haveCount.ToString());
        }

        void Minus()
        {
            ChangeCount(-1);
        }

        void ForceMinus()
        {
            // Passing minus the current count takes the selection straight to zero.
            ChangeCount(-SelectCount);
        }

        public void Plus()
        {
            if (canAddMaterial())
            {
                ChangeCount(1);
            }
        }

        public void ForcePlus()
        { 
            // canAddMaterial is asked again on each step, so the loop stops at the owned count or
            // as soon as the owner refuses. SelectCount is raised directly, with no text update or
            // callback per step.
            while(haveCount > SelectCount && canAddMaterial())
            {
                SelectCount++;
            }
            // A zero change passes the bounds check, refreshes the text and fires onChangedCount
            // once for the whole batch.
            ChangeCount(0);
        }

        void ChangeCount(int value)
        {
            // Rejects any change that would select more than is owned: with 5 owned and 5
            // selected, +1 gives 5-5-1 = -1 and nothing changes.
            if(haveCount - SelectCount - value < 0)
            {
                return;
            }
            
            // Decreases are clamped at zero, so Minus at zero passes the check, leaves 0 and still
            // fires onChangedCount.
            SelectCount = Mathf.Max(0, SelectCount + value);
            materialCountText.SyncFormat(countFormat, SelectCount.ToString(), haveCount.ToString());
            onChangedCount();
        }

        public void UpdateChangeButtonView()
        {
            // Rows without both buttons have no button state to update.
            if (minusButton == null || plusButton == null)
            {
                return;
            }

            // Without canAddMaterial, only the owned count limits adding.
            bool canPlus = canAddMaterial != null ? canAddMaterial() && SelectCount < haveCount : SelectCount < haveCount;
            plusButton.interactable = canPlus;
            minusButton.interactable = SelectCount > 0;
        }
    }
}

/*
 * Shows a popup that confirms a strengthening: one icon per material card, the level before and
 * after, and notices for skill level up chances, a campaign, rare materials and equipped
 * materials. Set fills everything and wires the buttons. OK runs the supplied confirm action and
 * then closes through the back-key path, while Cancel only closes.
 */
using System;
using System.Collections.Generic;
using Galvezo.Icon;
using SolteRex;
using UnityEngine;

namespace Galvezo.UI.Strengthening.SkillCard
{
    using Galvezo.Network.Rpc;

    public class CardStrengtheningConfirmation : Window
    {
        private static readonly MessageId levelTextFormat = new MessageId("Msg_Str_0470");
        private static readonly MessageId skillLevelUpChanceTextFormat = new MessageId("Msg_Str_0480");

        [SerializeField]
        private SkillCardIcon iconPrefab;

        [SerializeField]
        private RectTransform contentRoot;
        [SerializeField]
        private SyncText beforeLevelText;
        [SerializeField]
        private SyncText afterLevelText;

        [SerializeField]
        private UnityEngine.UI.Image levelTriangle;

        [SerializeField]
        private GameObject labelPadding;

        [SerializeField]
        private SyncText skillLevelUpChanceText;
        [SerializeField]
        private GameObject campaignText;
        [SerializeField]
        private GameObject rarityWarningText;
        [SerializeField]
        private GameObject equipmentWarningText;

        [SerializeField]
        private Button okButton;

        [SerializeField]
        private Button cancelButton;

        [SerializeField]
        private float listItemScale = 1.0f;

        /// <summary>
        /// Opening and closing are animated through PopupOpen and PopupClose, which receive the
        /// base handlers as callbacks.
        /// </summary>
        public override void OnOpen()
        {
            this.PopupOpen(base.OnOpen);
        }

        public override void OnClose()
        {
            this.PopupClose(base.OnClose);
        }

        public override bool OnBackKey()
        {
            PlayBackKeySe();
            CloseWindow();
            return true;
        }

        public void Set(IEnumerable<SkillCard> material, int skillLevelUpChance, bool campaign,
                        int beforeLevel, int afterLevel, Action onConfirm)
        {
            var includesRarity = false;
            var includesEquipment = false;

            // Each material gets a new icon under contentRoot, parented without keeping world
            // position and scaled by listItemScale.
            foreach (var card in material)
            {
                var iconData = Locator.Instance.SkillCard.GetOrDefault(new SkillCardId(card.MasterSkillCardId));

                var icon = Instantiate(iconPrefab);
                icon.transform.SetParent(contentRoot, false);
                icon.transform.localScale = Vector3.one * listItemScale;
                icon.Set(card.Id, iconData.icon, iconData.rarity, card.CurrentLevel);

                // The flags stay set once any card is Elite rarity or above, or equipped.
                includesRarity |= iconData.rarity >= SkillCardRarity.Elite;
                includesEquipment |= card.Equipped;
            }

            skillLevelUpChanceText.SyncFormat(skillLevelUpChanceTextFormat, skillLevelUpChance);
            skillLevelUpChanceText.gameObject.SetActive(skillLevelUpChance > 0);
            campaignText.SetActive(campaign);
            rarityWarningText.SetActive(includesRarity);
            equipmentWarningText.SetActive(includesEquipment);
            // Padding shows when at least one notice is visible; activeInHierarchy also reads
            // false while an ancestor is inactive.
            labelPadding.SetActive(skillLevelUpChanceText.gameObject.activeInHierarchy
                                   | campaignText.activeInHierarchy
                                   | rarityWarningText.activeInHierarchy
                                   | equipmentWarningText.activeInHierarchy);

            beforeLevelText.SyncFormat(levelTextFormat, beforeLevel);
            afterLevelText.SyncFormat(levelTextFormat, afterLevel);

            // A raised level tints the arrow and after text with the rising color, and an equal
            // level keeps the default.
            var isLevelUp = afterLevel > beforeLevel;
            var levelChangeColor = isLevelUp ? StatusVariation.risingColor : StatusVariation.defaultColor;

            levelTriangle.color = levelChangeColor;
            afterLevelText.color = levelChangeColor;

            okButton.onClick.AddListener(() =>
            {
                // Confirm runs first, then OnBackKey plays the back sound and closes the window.
                onConfirm();
                OnBackKey();
            });
            cancelButton.onClick.AddListener(() =>
            {
                OnBackKey();
            });
        }
    }
}

/*
 * Displays one skill card as a tappable icon. Set stores the card id and rarity, fills the icon
 * and the rarity frame, and shows or hides the level text. Awake looks for a Button on the frame
 * image and routes its click and long tap to the onSelect and onLongTap events, each passing the
 * stored Id, so Set must run before a tap reports a meaningful id. OnDestroy removes every
 * listener from that button.
 */
using Galvezo.Api;
using Galvezo.Asset;
using Galvezo.UI;
using SolteRex;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Galvezo.Icon
{
    public class SkillCardIcon : MonoBehaviour
    {
        public static readonly MessageId LevelTextFormat = new MessageId("Msg_Common_6030");
        [SerializeField]
        IconImage iconImage;
        [SerializeField]
        IconImage frameImage;
        [SerializeField]
        SyncText levelText;
        Button button;

        public string Id { get; private set; }

        /// <summary>
        /// Both events start with an empty handler, so they can be invoked without a null check
        /// even when nothing has subscribed.
        /// </summary>
        public event Action<string> onSelect = a => { };
        public event Action<string> onLongTap = a => { };

        SkillCardRarity currentRarity;

        GameObject effectObject;

        void Awake()
        {
            button = frameImage.GetComponent<Button>();
            // The frame may carry no Button; the icon is then display-only and neither event ever
            // fires.
            if (button != null)
            {
                button.onClick.AddListener(OnSelect);
                button.onLongTap.AddListener(OnLongTap);
            }
        }

        void OnDestroy()
        {
            if (button == null)
            {
                return;
            }
            button.onClick.RemoveAllListeners();
            button.onLongTap.RemoveAllListeners();
        }

        void OnSelect()
        {
            onSelect(Id);
        }

        void OnLongTap()
        {
            onLongTap(Id);
        }

        public void Set(string id, IconID iconId, SkillCardRarity rarity, int? level = null)
        {
            Id = id;
            currentRarity = rarity;
            iconImage.Set(IconType.Skill, iconId);
            frameImage.SetSkillCardFrame(rarity);

            // Level 3 is formatted through the LevelTextFormat message; a null level clears the
            // text and disables the component.
            if (level != null)
            {
                levelText.SyncFormat(LevelTextFormat, level);
            }
            else
            {
                levelText.text = string.Empty;
            }
            levelText.enabled = level != null;
        }

        void SetEffect(GameObject cardEffect)
        {
            var rarity = (int)currentRarity;
            // An effect is added only for rarity values of 2 or more, and only once per icon,
            // because the created effect is kept in effectObject.
            if (rarity < 2 || effectObject != null)
            {
                return;
            }
            effectObject = Instantiate(cardEffect, iconImage.transform);
            // The effect is scaled by the icon width over 160, so an icon 80 wide gives a scale of
            // 0.5.
            effectObject.GetComponent<RectTransform>().localScale = Vector2.one * (iconImage.rectTransform.rect.width / 160f);
        }

        public void SetActiveLevelText(bool active)
        {
            // This toggles the whole game object, which is separate from the enabled flag that Set
            // controls, so both must be on for the text to show.
            levelText.gameObject.SetActive(active);
        }
    }
}

/*
 * Shows a character icon made of portrait, level text, rarity frame and stars, background and
 * janken icon. Both Set overloads end in SetInternal, which stores the character ID and fills
 * every part. Taps and long taps on the background's Button are forwarded through onSelect and
 * onLongTap with that stored ID, and the listeners are removed when the object is destroyed.
 */
using Galvezo.Network.Rpc;
using UnityEngine;
using UnityEngine.Events;
using Galvezo.UI;
using Galvezo.Generic;
using SolteRex;

namespace Galvezo.Icon
{
    using Character = Galvezo.Network.Rpc.Character;
    /// <summary>
    /// キャラアイコン
    /// </summary>
    public class CharacterIcon : MonoBehaviour
    {
        [SerializeField] private IconImage iconImage;
        [SerializeField] private SyncText levelText;
        [SerializeField] private IconImage rarityFrame;
        [SerializeField] private RarityStar rarityStar;
        [SerializeField] private IconImage iconBackGround;
        [SerializeField] private IconImage jankenIcon;

        private static readonly MessageId levelFormat   = new MessageId("Msg_Common_6010");
        private static readonly MessageId levelMaximum = new MessageId("Msg_Common_6020");

        /// <summary>
        /// Empty default handlers let the button listeners raise these events without a null check.
        /// </summary>
        public event System.Action<string> onSelect = _ => {};
        public event System.Action<string> onLongTap = _ => {};
        private Button button;

        private string characterId;

        private void Start()
        {
            // Only a Button on the background object is used; without one the icon still shows
            // data but raises no events.
            button = iconBackGround.GetComponent<Button>();
            if (button == null)
            {
                return;
            }

            button.onClick.AddListener(() =>
            {
                // Reads the field at tap time, so the ID from the latest Set is sent, not the one
                // current at Start.
                onSelect(characterId);
            });
            button.onLongTap.AddListener(() =>
            {
                onLongTap(characterId);
            });
        }

        private void OnDestroy()
        {
            if (button == null)
            {
                return;
            }
            // Removes every listener on these button events, not only the two added in Start.
            button.onClick.RemoveAllListeners();
            button.onLongTap.RemoveAllListeners();
        }

        public void Set(Character character)
        {
            var rarity  = Deserializer.ToCharacterRarity(character.Rarity);
            var janken  = Deserializer.ToJanken(character.JankenAttribute);
            SetInternal(character.Id, new IconID(character.Icon), character.Level, character.LimitBreakingLevel, rarity, janken);
        }

        public void Set(string id, IconID iconId, int level, int limitBreakLevel, CharacterRarity rarity, JankenAttribute janken)
        {
            SetInternal(id, iconId, level, limitBreakLevel, rarity, janken);
        }

        private void SetInternal(string id, IconID iconId, int level, int limitBreakLevel, CharacterRarity rarity, JankenAttribute janken)
        {
            this.characterId = id;
            this.iconImage.Set(IconType.Character, iconId, false, false);
            SetLevel(level, limitBreakLevel);
            rarityStar.Rarity = rarity;
            rarityFrame.SetCharacterFrame(rarity, false);
            iconBackGround.SetCharacterBackground(false);
            jankenIcon.SetJankenIcon(janken, false);
        }

        public void SetLevel(int level, int limitBreakLevel)
        {
            // lvLimit is the level cap for the current limit break level. The max message appears
            // only when the level has reached the cap and IsLimitBreak returns false for the next
            // limit break level; for example, level 40 at a cap of 40 gives the max text in that
            // case, and otherwise level and cap fill levelFormat.
            var lvLimit        = Locator.Instance.LimitLevel.GetLimitLevel(limitBreakLevel);
            var isLimitBreaked = Locator.Instance.LimitLevel.IsLimitBreak(limitBreakLevel + 1);
            if(!isLimitBreaked && level >= lvLimit)
            {
                levelText.Sync(levelMaximum);
            }
            else
            {
                levelText.SyncFormat(levelFormat, level, lvLimit);
            }

        }

        public void SetActiveLevelText(bool active)
        {
            this.levelText.gameObject.SetActive(active);
        }
    }
}

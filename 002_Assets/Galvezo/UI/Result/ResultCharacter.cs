/*
 * One player slot on the result screen. SetActive switches between a filled look and a greyed-out
 * empty look with a label. Initialize fills the icon, rarity, attribute, name and nice button for
 * one player. Logout greys the icon and reuses the same label to mark the player as having left.
 */
using Galvezo.Icon;
using SolteRex;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Result
{
    public class ResultCharacter : MonoBehaviour
    {
        [SerializeField] private IconImage icon = null;
        [SerializeField] private Text nameText = null;
        [SerializeField] private RarityStar rarityStar = null;
        [SerializeField] private IconImage jankenIcon = null;
        [SerializeField] private Button niceButton = null;

        public void SetActive(bool active)
        {
            // The sprite is cleared on every call, so the icon stays blank until Initialize sets
            // it.
            icon.sprite = null;
            icon.color = active ? Color.white : new Color(0.3f, 0.3f, 0.3f);
            // The label is looked up by the child name Text, so the slot needs a child with that
            // name and a SyncText.
            var empty = transform.Find("Text").GetComponent<SyncText>();
            empty.text = "EMPTY";
            empty.gameObject.SetActive(!active);
            rarityStar.gameObject.SetActive(active);
            jankenIcon.gameObject.SetActive(active);
            // The name text and the nice button are optional; null ones are skipped here and in
            // Initialize.
            if (nameText != null)
            {
                nameText.gameObject.SetActive(active);
            }
            if (niceButton != null)
            {
                niceButton.gameObject.SetActive(active);
            }
        }

        public void Initialize(PlayerID playerId, string playerName, string guildName, IconID iconId, CharacterRarity rarity, JankenAttribute jankenType, Action<PlayerID> onClickNice)
        {
            icon.Set(IconType.Character, iconId, true, true);
            rarityStar.Rarity = rarity;
            jankenIcon.SetJankenIcon(jankenType);
            if (nameText != null)
            {
                nameText.text = playerName;
            }
            if (niceButton != null)
            {
                // The lambda captures playerId, so the handler receives this slot's player.
                niceButton.onClick.AddListener(() => { onClickNice(playerId); });
            }

        }

        public void Logout()
        {
            icon.color = new Color(0.3f, 0.3f, 0.3f);
            var text = transform.Find("Text").GetComponent<SyncText>();
            text.gameObject.SetActive(true);
            text.text = "退出済";
        }
    }
}

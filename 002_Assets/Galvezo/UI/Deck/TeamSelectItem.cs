/*
 * One row of the team select dialog: it shows a deck's name, combat power and at most one
 * character icon per slot, and reports the deck id when the row or any of its icons is tapped.
 */
using System;
using System.Collections.Generic;
using Galvezo.Icon;
using Galvezo.Network.Rpc;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Deck
{
    using Character = Galvezo.Network.Rpc.Character;

    /// <summary>
    /// チーム選択ダイアログに表示するリスト項目のView
    /// </summary>
    public class TeamSelectItem : MonoBehaviour
    {
        [SerializeField] CharacterIcon characterIconPrefab;
        [SerializeField] GameObject selectedHighlight;
        [SerializeField] Text teamNameLabel;
        [SerializeField] SyncText combatPowerLabel;
        [SerializeField] Button tapField;
        [SerializeField] Transform[] characterIconSlots;


        string deckId;

        public string DeckId => deckId;

        public void SetUp(string deckId, string teamName, long combatPower, List<Character> characters, Action<string> onSelected)
        {
            this.deckId = deckId;
            this.teamNameLabel.text = teamName;
            this.combatPowerLabel.text = combatPower.ToString();

            for (var i = 0; i < characterIconSlots.Length; i++)
            {
                // Icons left from an earlier SetUp are destroyed first, so a slot does not keep
                // the old icon beside the new one.
                foreach (Transform icon in characterIconSlots[i])
                {
                    Destroy(icon.gameObject);
                }
                // A slot gets an icon only if characters has a non-null entry at that index;
                // characters beyond the number of slots are not shown.
                if (characters.Count > i && characters[i] != null)
                {
                    var icon = Instantiate(characterIconPrefab, characterIconSlots[i], false);
                    icon.Set(characters[i]);
                    // The icon and the tap field both report this row's deckId, the parameter
                    // captured by the lambda.
                    icon.onSelect += _ => onSelected(deckId);
                }
            }

            tapField.onClick.AddListener(() => onSelected(deckId));
        }

        public void SetHighLight(bool enabled)
        {
            selectedHighlight.SetActive(enabled);
        }
    }

}

/*
 * Lists the player's decks as selectable items and reports the chosen deck id. SetUp builds one
 * TeamSelectItem per deck and keeps them in itemList, so a selection can move the highlight. The
 * OK button passes selectedDeckId to onComplete, while cancel and the back key close without
 * calling it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Deck
{

    public class TeamSelectDialog : Window
    {
        [SerializeField] TeamSelectItem listItemPrefab;
        [SerializeField] Button okButton;
        [SerializeField] Button cancelButton;
        [SerializeField] Transform itemParent;
        [SerializeField] ScrollRect scrollRect;

        string selectedDeckId;

        List<TeamSelectItem> itemList = new List<TeamSelectItem>();

        public TeamSelectDialog()
        {
        }

        public override void OnOpen()
        {
            // Cancel closes without reporting any choice.
            cancelButton.onClick.AddListener(() =>
            {
                CloseWindow();
            });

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

        public void SetUp(List<Deck> decks, List<Network.Rpc.Character> characters, string selectedDeckId, Action<string> onComplete)
        {
            this.selectedDeckId = selectedDeckId;

            foreach (var deck in decks)
            {
                var listItem = Instantiate(listItemPrefab);
                listItem.transform.SetParent(itemParent, false);
                // Each slot's characterInstanceId is matched against characters; a missing match
                // yields null, which the item leaves as an empty slot.
                listItem.SetUp(
                    deckId: deck.DeckId,
                    teamName: deck.DeckName,
                    combatPower: deck.CalculateTotalCombatPower(),
                    characters: deck.SlotEquipmentDataList.Select(s => characters.FirstOrDefault(c => c.Id == s.Value.characterInstanceId)).ToList(),
                    onSelected: (deckId) =>
                {
                    // 選択エフェクトの更新
                    foreach (var item in itemList)
                    {
                        // Only the tapped deck stays highlighted, and its id is stored so OK
                        // reports the latest tap.
                        item.SetHighLight(item.DeckId == deckId);
                    }
                    this.selectedDeckId = deckId;
                });
                // The deck passed in as selectedDeckId starts highlighted. If none matches,
                // nothing is highlighted, and OK returns that id unchanged unless a deck is
                // tapped.
                listItem.SetHighLight(this.selectedDeckId == listItem.DeckId);
                itemList.Add(listItem);
            }

            // 1.0 is the top of a ScrollRect, so the list opens at its first deck.
            scrollRect.verticalNormalizedPosition = 1.0f;

            okButton.onClick.AddListener(() =>
            {
                onComplete(this.selectedDeckId);
                CloseWindow();
            });
        }
    }

}

/*
 * Popup listing mastery entries: SetUp rebuilds the list from ids, and opening or closing routes
 * through PopupOpen and PopupClose with the base handler as callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Deck
{
    public class ActiveGokuiDetailPopup : Window
    {
        [SerializeField] private Transform listParent = default;
        [SerializeField] private ActiveGokuiDetailItem gokuiDetailItemPrefab = default;

        [SerializeField] private Button closeButton = default;

        // ----------------------------------------------------

        public override void OnOpen()
        {
            // The close button and the back key both end in CloseWindow; the back key also plays
            // its sound first.
            this.closeButton.onClick.AddListener(() => CloseWindow());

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

        public void SetUp(List<SolteRex.MasteryId> activeGokuiMasteryIds)
        {
            // Removes rows from an earlier SetUp so repeated calls do not stack entries.
            foreach (Transform child in listParent)
            {
                Destroy(child.gameObject);
            }

            foreach (var masteryId in activeGokuiMasteryIds)
            {
                var gokuiItem = Instantiate(gokuiDetailItemPrefab);
                // Passing false keeps the prefab's local layout instead of preserving its world
                // position.
                gokuiItem.transform.SetParent(listParent, false);
                gokuiItem.SetUp(masteryId, true);
            }

        }
    }
}

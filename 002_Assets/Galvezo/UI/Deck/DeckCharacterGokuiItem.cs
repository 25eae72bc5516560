/*
 * Shows one mastery slot in one of two states: its name with the active colours, or blank text
 * with the disabled colours. Both colour pairs are set in the Inspector.
 */
using SolteRex;
using Galvezo.Status;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Deck
{
    public class DeckCharacterGokuiItem : MonoBehaviour
    {
        [SerializeField] private Image          image;
        [SerializeField] private GokuiItemSetting activeSetting;
        [SerializeField] private GokuiItemSetting disableSetting;
        [SerializeField] private SyncText        text;

        public void Setup(MasteryId id)
        {
            text.SyncName(id.Value);

            SetupImage(activeSetting);
        }

        public void SetDisable()
        {
            text.text = string.Empty;

            SetupImage(disableSetting);
        }

        /// <summary>
        /// Only the colours change here; the caller sets the text content before this runs.
        /// </summary>
        private void SetupImage(GokuiItemSetting setting)
        {
            image.color = setting.backColor;
            text.color  = setting.fontColor;
        }

        [System.Serializable]
        private struct GokuiItemSetting
        {
            public Color backColor;
            public Color fontColor;
        }
    }
}

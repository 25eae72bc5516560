/*
 * A stamp button in the picker; a click passes its icon id to the callback given in Setup.
 */
using Galvezo.UI;
using UnityEngine;
using UnityEngine.UI;
using System;
using SolteRex;

namespace Galvezo.Chat
{
    public class StampItem : MonoBehaviour
    {
        [SerializeField]
        private UnityEngine.UI.Button button = null;

        [SerializeField]
        private IconImage image = null;

        public void Setup(IconID iconId, Action<IconID> onClick)
        {
            image.Set(IconType.Stamp, iconId);
            // Each Setup adds a listener; StampWindow makes a fresh item for each stamp.
            this.button.onClick.AddListener(() =>
            {
                onClick(iconId);
            });
        }
    }
}

/*
 * Shows a stat value and colors it by its change from a starting value; Initialize must run before
 * Set, because it finds the label and stores the base.
 */
using TMPro;
using Galvezo.Utility.Extension;
using UnityEngine;

namespace Galvezo.UI.Deck
{
    class StatusComparison : MonoBehaviour
    {
        SyncText valueText;
        long baseValue;
        static readonly string risingColorHmlString = "#00FF48";
        static readonly string descentColorHtmlString = "#fc8f00";
        public void Initialize(long baseValue)
        {
            this.baseValue = baseValue;
            valueText = transform.Find("label_value").GetComponent<SyncText>();
            valueText.text = baseValue.ToString();
        }
        public void Set(long value)
        {
            valueText.text = value.ToString();
            // Equal values show white, a higher value the rising color and a lower one the descent
            // color.
            if (value == this.baseValue)
            {
                valueText.color = Color.white;
            }
            else
            {
                valueText.color = value > this.baseValue
                    ? risingColorHmlString.ToColor() : descentColorHtmlString.ToColor();
            }
        }
    }

}

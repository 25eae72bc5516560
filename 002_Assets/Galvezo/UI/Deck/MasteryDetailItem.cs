/*
 * Shows one point-threshold row of a gokui entry: the point text wrapped by ptTextFormat and a
 * description. One Setup overload picks active or inactive colors for each text, and the other
 * paints both texts a single given color.
 */
namespace Galvezo.UI.Deck
{
    using UnityEngine;
    using UnityEngine.UI;

    public class MasteryDetailItem : MonoBehaviour
    {
        [SerializeField] private SyncText pointText = null;
        [SerializeField] Color activePointTextColor;
        [SerializeField] Color inactivePointTextColor;

        [SerializeField] private SyncText descpritionText = null;
        [SerializeField] Color activeDescriptionTextColor;
        [SerializeField] Color inactiveDescriptionTextColor;

        private static readonly string ptTextFormat = "「{0}pt」";

        public void Setup(string point, string description, bool isActiveMastery)
        {
            // A point value of 10 is shown as 「10pt」.
            this.pointText.text = string.Format(ptTextFormat, point);
            this.descpritionText.text = description;
            this.pointText.color = isActiveMastery ? activePointTextColor : inactivePointTextColor;
            this.descpritionText.color = isActiveMastery ? activeDescriptionTextColor : inactiveDescriptionTextColor;
        }

        public void Setup(string point, string description, Color color)
        {
            this.pointText.text = string.Format(ptTextFormat, point);
            this.descpritionText.text = description;
            // GokuiDetailItem uses this overload when the whole entry is disabled, so the active
            // and inactive color pairs here are ignored.
            this.pointText.color = color;
            this.descpritionText.color = color;
        }
    }
}

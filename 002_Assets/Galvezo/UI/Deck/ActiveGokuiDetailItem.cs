/*
 * One row of the mastery list: SetUp fills the name and description SyncTexts from the id's value
 * and colours both with activeColor or deactiveColor according to isActiveGokui.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Deck
{
    public class ActiveGokuiDetailItem : MonoBehaviour
    {
        [SerializeField] private SyncText gokuiName = default;
        [SerializeField] private SyncText gokuiDescription = default;

        [SerializeField] private Color activeColor = Color.white;
        [SerializeField] private Color deactiveColor = Color.black;

        // ----------------------------------------------------		

        public void SetUp(SolteRex.MasteryId masteryId, bool isActiveGokui)
        {
            gokuiName.SyncName(masteryId.Value);
            gokuiDescription.SyncDesc(masteryId.Value);

            // The popup in this code passes true, so its rows use activeColor.
            gokuiName.color = isActiveGokui ? activeColor : deactiveColor;
            gokuiDescription.color = isActiveGokui ? activeColor : deactiveColor;
        }
    }
}

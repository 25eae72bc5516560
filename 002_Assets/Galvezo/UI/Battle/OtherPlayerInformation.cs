/*
 * Simple panel that shows another player's name and HP gauge.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Battle
{
    public class OtherPlayerInformation : MonoBehaviour
    {
        [SerializeField]
        private Text nameLabel;

        [SerializeField]
        private Gauge hpGauge;

        public void SetName(string name)
        {
            this.nameLabel.text = name;
        }

        public void SetHp(int max, int current)
        {
            // The maximum is set before the current value so the gauge's range is in place before
            // the value is applied.
            this.hpGauge.SetFixedProperty(max);
            this.hpGauge.SetCurrentValue(current);
        }
    }
}

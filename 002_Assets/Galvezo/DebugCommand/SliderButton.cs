/*
 * Binds a slider to a float callback, seeding the slider with its starting value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.DebugCommand
{
    internal class SliderButton : MonoBehaviour
    {
        [SerializeField]
        private Slider slider;

        public void RegisterEvent(float defaultValue, Action<float> onValueChanged)
        {
            // The value is set before the listeners are swapped, so the new callback does not fire
            // for the initial value.
            slider.value = defaultValue;
            // Removes earlier runtime listeners, so calling RegisterEvent again replaces the
            // callback instead of stacking a second one.
            slider.onValueChanged.RemoveAllListeners();
            slider.onValueChanged.AddListener(val =>
            {
                onValueChanged(val);
            });
        }
    }
}

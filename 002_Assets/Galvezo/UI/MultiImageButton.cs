/*
 * A Button whose color-tint transition is applied to every Graphic on the object and its children,
 * not just to one target graphic. Other transition modes, and an inactive object, fall back to the
 * base behavior.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Galvezo.UI
{
    public class MultiImageButton : Button
    {
        private Graphic[] graphics;
        protected Graphic[] Graphics
        {
            get
            {
                if(graphics == null)
                {
                    // The graphics are collected once and include inactive children; graphics
                    // added later are not picked up.
                    graphics = transform.GetComponentsInChildren<Graphic>(true);
                }
                
                return graphics;
            }
        }

        protected override void DoStateTransition(SelectionState state, bool instant)
        {
            if (!gameObject.activeInHierarchy || transition != Transition.ColorTint)
            {
                base.DoStateTransition(state, instant);
                return;
            }
            // Any state not listed here gets white before the multiplier is applied.
            var targetColor =
                state == SelectionState.Disabled ? colors.disabledColor :
                state == SelectionState.Highlighted ? colors.highlightedColor :
                state == SelectionState.Normal ? colors.normalColor :
                state == SelectionState.Pressed ? colors.pressedColor : Color.white;
            ColorTween(targetColor * colors.colorMultiplier, instant);
        }

        private void ColorTween(Color targetColor, bool instant)
        {
            foreach (var graphic in Graphics)
            {
                // Instant transitions use zero duration; the two true flags make the fade ignore
                // time scale and include alpha.
                graphic.CrossFadeColor(targetColor, instant ? 0.0f : colors.fadeDuration, true, true);
            }
        }
    }
}

/*
 * A Button that shows its state by activating one of three GameObjects instead of using the base
 * transition. Normal and highlighted show the normal object, pressed shows the pressed object, and
 * disabled shows the disabled object. The base DoStateTransition is never called, so no tint,
 * sprite swap or animation from the base runs. Unassigned objects are skipped, and any state not
 * listed leaves all three as they were.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI
{
    public class ObjectSwapButton : Button
    {
        public GameObject normal;
        public GameObject pressed;
        public GameObject disabled;
        public Button.ButtonClickedEvent onClick_;

        protected override void DoStateTransition(SelectionState state, bool instant)
        {
            switch (state)
            {
                case SelectionState.Disabled:
                    if (normal != null)
                    {
                        normal.SetActive(false);
                    }
                    if (pressed != null)
                    {
                        pressed.SetActive(false);
                    }
                    if (disabled != null)
                    {
                        disabled.SetActive(true);
                    }
                    break;
                case SelectionState.Highlighted:
                case SelectionState.Normal:
                    if (normal != null)
                    {
                        normal.SetActive(true);
                    }
                    if (pressed != null)
                    {
                        pressed.SetActive(false);
                    }
                    if (disabled != null)
                    {
                        disabled.SetActive(false);
                    }
                    break;
                case SelectionState.Pressed:
                    if (normal != null)
                    {
                        normal.SetActive(false);
                    }
                    if (pressed != null)
                    {
                        pressed.SetActive(true);
                    }
                    if (disabled != null)
                    {
                        disabled.SetActive(false);
                    }
                    break;
            }
        }
    }
}

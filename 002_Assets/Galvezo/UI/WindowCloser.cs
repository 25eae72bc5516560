/*
 * Closes something when the user presses or taps outside a given set of UI objects. Each frame it
 * turns a new mouse press or a new touch into a pointer position, raycasts every UI element there
 * and, if none of the hits is a target (or, in TargetsAndTags mode, carries one of the tags),
 * invokes OnClose and disables itself. ToggleEnable turns it back on for the next use.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Galvezo.UI
{
    public class WindowCloser : MonoBehaviour
    {
        [SerializeField] private RaycastTarget raycastTarget;
        [SerializeField] private GameObject[] targets;
        [SerializeField] private string[] tags;
        [SerializeField] private UnityEvent OnClose;

        private enum RaycastTarget
        {
            Targets,
            TargetsAndTags,
        }

        void Update()
        {
            if (!IsTouching())
            {
                return;
            }

            // Platforms other than the listed desktop, editor and mobile ones return without
            // raycasting.
            var e = new PointerEventData(EventSystem.current);
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.LinuxPlayer:
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.OSXEditor:
                    e.position = Input.mousePosition;
                    break;
                case RuntimePlatform.Android:
                case RuntimePlatform.IPhonePlayer:
                    // IsTouching is true for any touch, but only one that began this frame is
                    // used, so a held finger does not trigger a close.
                    Touch? touch = null;
                    for( int i=0; i<Input.touchCount; i++ ) {
                        if ( Input.touches[i].phase == TouchPhase.Began ) {
                            touch = Input.touches[i];
                            break;
                        }
                    }
                    if ( touch == null ) {
                        return;
                    }
                    e.position = touch.Value.position;
                    break;
                default:
                    return;
            }

            var raycastResults = new System.Collections.Generic.List<RaycastResult>();
            EventSystem.current.RaycastAll(e, raycastResults);

            if (raycastTarget == RaycastTarget.Targets)
            {
                // With an empty targets array nothing can match, so every press closes.
                if (!raycastResults.Any((x) => targets.Any((y) => y == x.gameObject)))
                {
                    OnClose.Invoke();
                    // Disabling stops further checks until ToggleEnable or other code enables the
                    // component again.
                    enabled = false;
                }
                return;
            }

            if (raycastTarget == RaycastTarget.TargetsAndTags)
            {
                // A hit on any object whose tag is in tags also counts as inside.
                if (!raycastResults.Any((x) => targets.Any((y) => y == x.gameObject) ||
                        tags.Any((y) => y == x.gameObject.tag)))
                {
                    OnClose.Invoke();
                    enabled = false;
                }
            }
        }

        bool IsTouching()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.LinuxPlayer:
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.OSXEditor:
                    // Either the left or the right mouse button counts as a press.
                    return Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1);
                case RuntimePlatform.Android:
                case RuntimePlatform.IPhonePlayer:
                    return Input.touchCount > 0;
            }

            return false;
        }

        public void ToggleEnable()
        {
            enabled = !enabled;
        }
    }

}

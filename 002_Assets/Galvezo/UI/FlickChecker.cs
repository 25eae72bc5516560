/*
 * Raises a flick event carrying the drag vector when a pointer is released faster than 500 screen
 * units per second. Speed is the straight-line distance between press and release positions
 * divided by the scaled Time.time elapsed between them.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Galvezo.UI
{
    public class FlickChecker : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [System.Serializable]
        public class FlickedEvent : UnityEvent<Vector2> {};

        const float flickSpeed = 500;

        [UnityEngine.Serialization.FormerlySerializedAs("onFlick")]
        [SerializeField]
        FlickedEvent _onFlick = new FlickedEvent();

        public FlickedEvent onFlick { get { return _onFlick; } set { _onFlick = value; } }

        float pointerDownTime;
        Vector2 pointerPosition;

        public void OnPointerDown(PointerEventData eventData)
        {
            pointerDownTime = Time.time;
            pointerPosition = eventData.position;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // For example, 200 units in 0.3 s is about 667 per second, so the event fires; the
            // same move over 0.5 s gives 400 and does not.
            if (Vector3.Distance(eventData.position, pointerPosition) / (Time.time - pointerDownTime) > flickSpeed)
            {
                onFlick.Invoke(eventData.position - pointerPosition);
            }
        }
    }
}

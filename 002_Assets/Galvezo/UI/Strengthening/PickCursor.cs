/*
 * Keeps this object at a target's position plus a serialized offset, moving it in LateUpdate after
 * other Update moves and once right away when a target is set; with no target it stays put.
 */
using UnityEngine;

namespace Galvezo.UI.Strengthening
{
    public class PickCursor : MonoBehaviour
    {
        private Transform followTarget;

        [SerializeField]
        private Vector3 offset = Vector3.zero;

        private void LateUpdate()
        {
            UpdatePosition();
        }

        private void UpdatePosition()
        {
            if (followTarget == null)
            {
                return;
            }

            transform.position = followTarget.position + offset;
        }

        public void SetFollowTarget(Transform followTarget)
        {
            this.followTarget = followTarget;
            UpdatePosition();
        }
    }
}

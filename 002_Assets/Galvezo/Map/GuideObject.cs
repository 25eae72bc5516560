/*
 * Holds the next waypoint a guide moves toward and the auto-move priority that came with it.
 * SetNextWayPoint updates both together, and the getters read them back.
 */
using SolteRex;
using SolteRex.Action;
using UnityEngine;

namespace Galvezo.Map
{
    public class GuideObject
    {
        GuideAutoMovePriority autoMovePriority;
        Vector3 towardPosition = new Vector3();

        public void SetNextWayPoint(SerializedVector3 nextPosition, GuideAutoMovePriority autoMovePriority)
        {
            this.autoMovePriority = autoMovePriority;
            setTowardPosition(nextPosition);
        }

        void setTowardPosition(SerializedVector3 vector)
        {
            // Copies the serialized components into a Unity Vector3 so callers receive a plain
            // vector.
            this.towardPosition = new Vector3(vector.x, vector.y, vector.z);
        }

        public Vector3 GetTowardPosition()
        {
            return this.towardPosition;
        }

        public GuideAutoMovePriority GetAutoMovePriority()
        {
            return this.autoMovePriority;
        }
    }
}

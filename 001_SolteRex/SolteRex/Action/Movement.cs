using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif
namespace SolteRex.Action {
    public class Movement {
        public MovementType type;
        public float speed;
        public float speedFactor;
        public float fromX;
        public float fromZ;
        public float toX;
        public float toZ;
        public Degree angle;

        public Movement() { clear(); }

        public void clear() {
            type = MovementType.Running;
            speed = 0f;
            speedFactor = 0f;
            fromX = 0f;
            fromZ = 0f;
            toX = 0f;
            toZ = 0f;
            angle = new Degree();
        }
    }
}

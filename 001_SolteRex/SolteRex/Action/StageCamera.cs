using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif
namespace SolteRex.Action {
    public class StageCamera {
        public bool hasParameter;
        public float smoothing;
        public float fieldOfView;
        public float horizontalAngle;
        public float verticalAngle;
        public float distance;
        public SerializedVector3 offsetPosition;

        public StageCamera() {
            clear();
        }

        public void clear() {
            hasParameter = false;
            smoothing = 0f;
            fieldOfView = 0f;
            horizontalAngle = 0f;
            verticalAngle = 0f;
            distance = 0f;
            offsetPosition = new SerializedVector3();
        }
    }
}

using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif
namespace SolteRex.Action {
    public class PresentationCameraMoving {
        public SerializedTransform transform;
        public float stayTime;
        public float duration;
        public PresentationCameraTweenType tweenType;

        public PresentationCameraMoving() {
            clear();
        }

        public void clear() {
            transform = new SerializedTransform();
            stayTime = 0f;
            duration = 0f;
            tweenType = PresentationCameraTweenType.Linear;
        }
    }
}

#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif

namespace SolteRex {
    public class SerializedTransform {
        public SerializedVector3 position;
        public SerializedQuaternion rotation;
        public SerializedVector3 scale;

        public SerializedTransform() { clear(); }

        public void clear() {
            position = new SerializedVector3();
            rotation = new SerializedQuaternion();
            scale = new SerializedVector3();
        }
    }
}

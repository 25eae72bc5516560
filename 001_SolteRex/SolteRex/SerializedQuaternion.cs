#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif

namespace SolteRex {
    public class SerializedQuaternion {
        public float x;
        public float y;
        public float z;
        public float w;

        public SerializedQuaternion() {
            clear();
        }

        public void clear() {
            x = 0.0f;
            y = 0.0f;
            z = 0.0f;
            w = 0.0f;
        }
    }
}

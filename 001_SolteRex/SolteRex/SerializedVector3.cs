#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif

/// <summary>
/// Serialized vector, using myself because doesn't use UnityEngine.Vector3.
/// </summary>
namespace SolteRex {
    public class SerializedVector3 {
        public float x;
        public float y;
        public float z;
        
        public SerializedVector3() {
            clear();
        }

        public void clear() {
            x = 0.0f;
            y = 0.0f;
            z = 0.0f;
        }
    }
}

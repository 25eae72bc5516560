using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif
namespace SolteRex.Action {
    public class ObstacleCollision {
        public string type;
        public SerializedTransform transform;

        public ObstacleCollision() { clear(); }

        public void clear() {
            type = string.Empty;
            transform = new SerializedTransform();
        }
    }
}

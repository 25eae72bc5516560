using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif
namespace SolteRex.Action {
    public class ObstacleModel {
        public string name;
        public SerializedTransform transform;

        public ObstacleModel() { clear(); }

        public void clear() {
            name = string.Empty;
            transform = new SerializedTransform();
        }
    }
}

using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif
namespace SolteRex.Action {
    public class ImpactShakeNotification {
        public uint networkID;
        public float time;
        public float strengthX;
        public float strengthY;
        public float countX;
        public float countY;

        public ImpactShakeNotification() {
            clear();
        }

        public void clear() {
            networkID = 0;
            time = 0.0f;
            strengthX = 0.0f;
            strengthY = 0.0f;
            countX = 0.0f;
            countY = 0.0f;
        }
    }
}

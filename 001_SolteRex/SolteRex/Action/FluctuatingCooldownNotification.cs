using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif
namespace SolteRex.Action {
    public class FluctuatingCooldownNotification {
        public uint networkID;
        public float value;

        public FluctuatingCooldownNotification() {
            clear();
        }

        public void clear() {
            networkID = 0;
            value = 0.0f;
        }
    }
}

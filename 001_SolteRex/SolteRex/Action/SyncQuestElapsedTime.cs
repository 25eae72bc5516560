using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif
namespace SolteRex.Action {
    public class SyncQuestElapsedTime {
        public float elapsedTime;

        public SyncQuestElapsedTime() {
            clear();
        }

        public void clear() {
            elapsedTime = 0;
        }
    }
}

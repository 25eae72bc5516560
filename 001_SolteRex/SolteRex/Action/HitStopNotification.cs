using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif
namespace SolteRex.Action {
    public class HitStopNotification {
        public SkillInstanceID skillInstanceID;
        public float hitStopDuration;

        public HitStopNotification() {
            clear();
        }

        public void clear() {
            skillInstanceID = new SkillInstanceID();
            hitStopDuration = 0.0f;
        }
    }
}

using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif
namespace SolteRex.Action {
    public class StayingStraightMoving {
        public SkillInstanceID skillInstanceId;
        public float startTime;
        public SerializedVector3 position;
        public Degree angle;

        public StayingStraightMoving() {
            clear();
        }

        public void clear() {
            skillInstanceId = new SkillInstanceID();
            startTime = 0;
            position = new SerializedVector3();
            angle = new Degree();
        }
    }
}

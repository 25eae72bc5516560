using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif
namespace SolteRex.Action {
    public class ShowPredictive {
        public string instanceId;
        public string invokerId;
        public string ownerId;

        public SkillHitShapeType hitShapeType;
        public float width;
        public float length;
        public float radius;

        public float startTime;
        public float durationTime;

        public ShowPredictive() {
            clear();
        }

        public void clear() {
            instanceId = string.Empty;
            invokerId = string.Empty;
            ownerId = string.Empty;

            hitShapeType = SkillHitShapeType.Rectangle;
            width = 0f;
            length = 0f;
            radius = 0f;

            startTime = 0f;
            durationTime = 0f;
        }
    }
}

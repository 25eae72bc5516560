using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif
namespace SolteRex.Action {
    public class CancelEnemySkill {
        public string enemyID;
        public SerializedVector3 position;
        public Degree angle;
        public Milliseconds stunDuration;

        public CancelEnemySkill() {
            clear();
        }

        public void clear() {
            enemyID = string.Empty;
            position = new SerializedVector3();
            angle = new Degree();
            stunDuration = new Milliseconds();
        }
    }
}

using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif
namespace SolteRex.Action {
    public class QuestFinishNotification {
        public bool cleared;
        public SkitID skitID;
        public KilledEnemy killedEnemy;
        public float clearTime;
        public PlayerID[] playerDamageRanking;

        public QuestFinishNotification() {
            clear();
        }

        public void clear() {
            cleared = false;
            skitID = new SkitID();
            killedEnemy = new KilledEnemy();
            clearTime = 0; // 0 秒。
            playerDamageRanking = new PlayerID[0];
        }
    }
}

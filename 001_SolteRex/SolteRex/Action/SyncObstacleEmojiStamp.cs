using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif
namespace SolteRex.Action {
    public class SyncObstacleEmojiStamp {
        public string id;
        public IconID emojiStamp;
        public float remainTime;

        public SyncObstacleEmojiStamp() {
            clear();
        }

        public void clear() {
            id = string.Empty;
            emojiStamp = new IconID();
            remainTime = 0;
        }
    }
}

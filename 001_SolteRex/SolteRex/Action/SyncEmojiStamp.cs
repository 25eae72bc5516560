using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif
namespace SolteRex.Action {
    public class SyncEmojiStamp {
        public PlayerID playerID;
        public IconID emojiStamp;

        public SyncEmojiStamp() {
            clear();
        }

        public void clear() {
            playerID = new PlayerID();
            emojiStamp = new IconID();
        }
    }
}

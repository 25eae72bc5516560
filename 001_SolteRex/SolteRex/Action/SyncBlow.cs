using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif
namespace SolteRex.Action {
    public class SyncBlow {
        public string characterID;
        public SerializedVector3 position;
        public SerializedVector3 distance;
        public Degree angle;
        public Milliseconds duration;
        public Milliseconds elapsed;
        public BlowType blowType;
        public bool down;
        public Milliseconds downDuration;
        public bool dead;

        public SyncBlow() {
            clear();
        }

        public void clear() {
            characterID = string.Empty;
            position = new SerializedVector3();
            distance = new SerializedVector3();
            angle = new Degree();
            duration = new Milliseconds();
            elapsed = new Milliseconds();
            blowType = BlowType.Acceleration;
            down = false;
            downDuration = new Milliseconds();
            dead = false;
        }
    }
}

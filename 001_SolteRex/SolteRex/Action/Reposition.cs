using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif
namespace SolteRex.Action {
    public class Reposition {
        public PlayerID id;
        public SerializedVector3 position;

        public Reposition() { clear(); }

        public void clear() {
            id = new PlayerID();
            position = new SerializedVector3();
        }
    }
}

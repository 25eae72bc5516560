using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif
namespace SolteRex.Action {
    public class CancelBlow {
        public string characterID;
        public SerializedVector3 position;
        public Degree angle;

        public CancelBlow() {
            clear();
        }


        public void clear() {
            characterID = string.Empty;
            position = new SerializedVector3();
            angle = new Degree();
        }
    }
}

using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif
namespace SolteRex.Action {
    public class PvPStart {
        public PvPStart() {
            clear();
        }

        public void clear() {
        }
    }
}

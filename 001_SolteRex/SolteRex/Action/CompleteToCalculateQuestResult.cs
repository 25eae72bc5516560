using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif
namespace SolteRex.Action {
    public class CompleteToCalculateQuestResult {
        public CompleteToCalculateQuestResult() {
            clear();
        }

        public void clear() {
        }
    }
}

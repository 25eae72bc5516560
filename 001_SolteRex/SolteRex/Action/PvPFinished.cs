using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif
namespace SolteRex.Action {
    public class PvPFinished {
        public IdentificationFriendOrFoe losingTeam;

        public PvPFinished() {
            clear();
        }

        public void clear() {
            losingTeam = IdentificationFriendOrFoe.NotClassified;
        }
    }
}

using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif
namespace SolteRex.Action {
    public class CancelSkillService {
        public SkillServiceInstanceID skillServiceInstanceID;

        public CancelSkillService() {
            clear();
        }

        public void clear() {
            skillServiceInstanceID = new SkillServiceInstanceID();
        }
    }
}

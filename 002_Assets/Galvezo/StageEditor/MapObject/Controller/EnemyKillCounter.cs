/*
 * Exports a kill-count role whose parameter holds the target enemy ids and the count to reach, and
 * one transition named by the role id plus "/enemy-kill-counter".
 */
using System.Collections.Generic;
using Galvezo.StageEditor.MapObject.Model;
using SolteRex.Action;
using UnityEngine;

namespace Galvezo.StageEditor.MapObject.Controller
{
    public class EnemyKillCounter : TriggerRoleBase
    {
        private const string eventName = "/enemy-kill-counter";

        [SerializeField]
        private List<string> targetEnemyIdList;

        /// <summary>
        /// No range check is made, so zero or negative counts are exported unchanged.
        /// </summary>
        [SerializeField]
        private int targetCount;

        public override object Boxing()
        {
            var parameterDictionary = new Dictionary<string, object>();
            parameterDictionary["targetCount"] = targetCount;
            // The dictionary holds a reference to the field's list, not a copy.
            parameterDictionary["targetEnemyIdList"] = targetEnemyIdList;
            var dic = BaseData(GetId(), MapRoleType.EnemyKillCounter);
            dic["parameter"] = parameterDictionary;
            return dic;
        }
        
        public override List<object> BoxingTransitions()
        {
            return new List<object> { eventListener.Boxing(GetId() + eventName) };
        }
    }
}

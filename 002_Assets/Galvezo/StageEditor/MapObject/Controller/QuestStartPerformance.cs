/*
 * Exports a quest-start performance role with its count time as the parameter, and one transition
 * named by the role id plus "/quest-start-performance".
 */
using System.Collections.Generic;
using Galvezo.StageEditor.MapObject.Model;
using SolteRex.Action;
using UnityEngine;

namespace Galvezo.StageEditor.MapObject.Controller
{
    public class QuestStartPerformance : TriggerRoleBase
    {
        const string eventName = "/quest-start-performance";

        [SerializeField]
        private float countTime;

        public override object Boxing()
        {
            // The names are swapped compared with the other roles: dic holds the parameter and
            // parameter holds the full role data.
            var dic = new Dictionary<string, object>();
            dic["countTime"] = countTime;
            var parameter = BaseData(GetId(), MapRoleType.QuestStartPerformance);
            parameter["parameter"] = dic;
            return parameter;
        }

        public override List<object> BoxingTransitions()
        {
            return new List<object> { eventListener.Boxing(GetId() + eventName) };
        }
    }
}

/*
 * Exports a load-complete trigger with an empty parameter dictionary, and one transition named by
 * the role id plus "/load-complete" that carries the roles wired to its listener.
 */
using System.Collections.Generic;
using Galvezo.StageEditor.MapObject.Model;
using SolteRex.Action;
using UnityEngine;

namespace Galvezo.StageEditor.MapObject.Controller
{
    public class LoadCompleteTrigger : TriggerRoleBase
    {
        private const string eventName = "/load-complete";

        public override object Boxing()
        {
            var parameterDictionary = new Dictionary<string, object>();
            var dic = BaseData(GetId(), MapRoleType.LoadCompleteTrigger);
            dic["parameter"] = parameterDictionary;
            return dic;
        }

        public override List<object> BoxingTransitions()
        {
            return new List<object> { eventListener.Boxing(GetId() + eventName) };
        }
    }
}

/*
 * Exports a countdown role whose message, X and Y offsets and count time form the parameter of the
 * common role data, and whose single listener becomes one transition named by the role id plus
 * "/count-down".
 */
using System.Collections.Generic;
using Galvezo.StageEditor.MapObject.Model;
using SolteRex.Action;
using UnityEngine;

namespace Galvezo.StageEditor.MapObject.Controller
{
    public class CountDown : TriggerRoleBase
    {
        private const string eventName = "/count-down";

        [SerializeField]
        private string message;

        [SerializeField]
        private float offsetY;

        [SerializeField]
        private float offsetX;

        [SerializeField]
        private float countTime;

        public override object Boxing()
        {
            var parameterDictionary = new Dictionary<string, object>();
            parameterDictionary["message"] = message;
            parameterDictionary["offsetY"] = offsetY;
            parameterDictionary["offsetX"] = offsetX;
            parameterDictionary["countTime"] = countTime;
            var dic = BaseData(GetId(), MapRoleType.CountDown);
            dic["parameter"] = parameterDictionary;
            return dic;
        }

        public override System.Collections.Generic.List<object> BoxingTransitions()
        {
            // The list is not filtered, so it holds one element even when the listener boxes to
            // null or empty.
            return new List<object> { eventListener.Boxing(GetId() + eventName) };
        }
    }
}

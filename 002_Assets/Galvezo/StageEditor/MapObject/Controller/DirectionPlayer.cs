/*
 * Exports a direction role whose delay, duration and play type form the parameter, plus one
 * transition whose event name is the role id followed by "/direction-player".
 */
using System.Collections.Generic;
using Galvezo.StageEditor.MapObject.Model;
using SolteRex.Action;
using UnityEngine;

namespace Galvezo.StageEditor.MapObject.Controller
{
    public class DirectionPlayer : TriggerRoleBase
    {
        private const string eventName = "/direction-player";

        [SerializeField]
        private float delayTime;

        [SerializeField]
        private float directionTime;

        [SerializeField]
        private DirectionPlayType directionPlayType;
        
        public override object Boxing()
        {
            var parameterDictionary = new Dictionary<string, object>();
            parameterDictionary["delayTime"] = delayTime;
            parameterDictionary["directionTime"] = directionTime;
            // The enum is stored as its integer value, while the other roles here put enum fields
            // into the dictionary unconverted.
            parameterDictionary["directionPlayType"] = (int)directionPlayType;
            var dic = BaseData(GetId(), MapRoleType.DirectionPlayer);
            dic["parameter"] = parameterDictionary;
            return dic;
        }

        public override List<object> BoxingTransitions()
        {
            return new List<object> { eventListener.Boxing(GetId() + eventName) };
        }
    }
}

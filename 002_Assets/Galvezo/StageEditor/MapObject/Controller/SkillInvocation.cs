/*
 * Exports a skill invocation role. Team identification, skill id, attack, the object's transform,
 * looping settings and a force-cancel flag form the parameter, with one transition under the role
 * id plus "/skill-invocation". Export throws when the skill id is null or empty, or when looping
 * is on with a zero interval.
 */
using System;
using System.Collections.Generic;
using Galvezo.StageEditor.MapObject.Model;
using SolteRex;
using SolteRex.Action;
using UnityEngine;

namespace Galvezo.StageEditor.MapObject.Controller
{
    public class SkillInvocation : TriggerRoleBase
    {
        private const string eventName = "/skill-invocation";

        [SerializeField]
        private bool loop;

        [SerializeField]
        private float interval;

        [SerializeField]
        public string skillId;

        [SerializeField]
        private IdentificationFriendOrFoe identification;

        [SerializeField]
        private long atk;

        [SerializeField]
        private bool forceCancel;

        public override object Boxing()
        {
            var parameterDictionary = new Dictionary<string, object>();
            parameterDictionary["identification"] = identification;
            // The object name in the message identifies which placed object lacks a skill id.
            if (string.IsNullOrEmpty(skillId))
            {
                throw new System.ArgumentException(string.Format("{0}:skillIdが指定されていません", gameObject.name));
            }
            parameterDictionary["skillId"] = skillId;
            parameterDictionary["atk"] = atk;
            parameterDictionary["transform"] = new ObjectTransform().Boxing(transform);
            parameterDictionary["skillId"] = skillId;
            // Only exactly zero is rejected. A negative interval, or any interval while loop is
            // off, is exported unchanged.
            if (loop && interval == 0)
            {
                throw new System.ArgumentException(string.Format("{0}:繰り返し時間に不適切な値が設定されています", gameObject.name));
            }
            parameterDictionary["loop"] = loop;
            parameterDictionary["interval"] = interval;
            parameterDictionary["forceCancel"] = forceCancel;

            var dic = BaseData(GetId(), MapRoleType.SkillInvocation);
            dic["parameter"] = parameterDictionary;
            return dic;
        }

        public override List<object> BoxingTransitions()
        {
            // The transition is added even when the listener has no roles, unlike Obstacle.
            return new List<object> { eventListener.Boxing(GetId() + eventName) };
        }
    }
}

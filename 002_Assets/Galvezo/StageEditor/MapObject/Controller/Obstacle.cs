/*
 * Exports an obstacle role. The model is validated against the object first. Collision, model,
 * damage, team, auto-target, hit-point type and hp settings then form the parameter. A "/obstacle"
 * transition is exported only when the listener has triggers; otherwise the base class decides.
 * The collision gizmo is drawn at the object's position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.StageEditor.MapObject.Model;
using SolteRex;
using SolteRex.Action;
using UnityEngine;

namespace Galvezo.StageEditor.MapObject.Controller
{
    public class Obstacle : TriggerRoleBase
    {
        private const string eventName = "/obstacle";

        [SerializeField]
        public Model.Model model = new Model.Model();

        [SerializeField]
        private ObjectCollision collision = new ObjectCollision();

        [SerializeField]
        private HitPointType type = HitPointType.count;

        [SerializeField]
        private bool enableDamage;

        [SerializeField]
        private IdentificationFriendOrFoe teamType;

        [SerializeField]
        private AutoTargetType autoTargetType;

        [SerializeField]
        private uint hp;

        public override object Boxing()
        {
            // This runs first, so the model is checked against this transform and object name
            // before anything is boxed.
            model.Validate(this.transform, this.gameObject.name);

            var parameterDictionary = new Dictionary<string, object>();
            parameterDictionary["collision"] = collision.Boxing(transform);
            parameterDictionary["model"] = model.Boxing();
            parameterDictionary["enableDamage"] = enableDamage;
            // teamType, autoTargetType and type are stored as enum values, not cast to int.
            parameterDictionary["teamType"] = teamType;
            parameterDictionary["autoTargetType"] = autoTargetType;
            parameterDictionary["type"] = type;
            parameterDictionary["hp"] = hp;
            var dic = BaseData(GetId(), SolteRex.Action.MapRoleType.Obstacle);
            dic["parameter"] = parameterDictionary;
            return dic;
        }

        public override List<object> BoxingTransitions()
        {
            // Unlike most roles here, a listener with no triggers produces no transition of its
            // own.
            if (eventListener.triggerList.Any())
            {
                return new List<object> { eventListener.Boxing(GetId() + eventName) };
            }
            return base.BoxingTransitions();
        }

        protected override void OnDrawGizmos()
        {
            base.OnDrawGizmos();
            collision.OnDrawGizmos(transform.position);
        }
    }
}

/*
 * Exports a warp role whose parameter is built by the pointing model from the object's transform,
 * and draws that pointing target in magenta from the object's position in the scene view.
 */
using System;
using Galvezo.StageEditor.MapObject.Model;
using UnityEngine;

namespace Galvezo.StageEditor.MapObject.Controller
{
    public class CharacterWarp : RoleBase
    {
        [SerializeField]
        private Pointing pointing = new Pointing();

        public override object Boxing()
        {
            object parameter = pointing.Boxing(transform);
            // The pointing data goes under the "parameter" key of the common role dictionary that
            // BaseData returns.
            var dic = BaseData(GetId(), SolteRex.Action.MapRoleType.CharacterWarp);
            dic["parameter"] = parameter;
            return dic;
        }

        protected override void OnDrawGizmos()
        {
            base.OnDrawGizmos();
            pointing.OnDrawGizmos(transform.position, Color.magenta);
        }
    }
}

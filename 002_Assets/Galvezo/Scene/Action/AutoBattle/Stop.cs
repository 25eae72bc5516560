/*
 * Returns itself with a zero direction; the caller then stops auto movement.
 */
using UnityEngine;

namespace Galvezo.Scene.Action.AutoBattle
{
    public class Stop : Action
    {
        public override Action.Result DoAction(Attitude attitude)
        {
            result.direction = Vector3.zero;
            result.action = this;
            return result;
        }
    } 
}

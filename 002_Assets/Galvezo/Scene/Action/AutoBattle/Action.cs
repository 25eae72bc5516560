/*
 * Base for auto-battle actions: each subclass fills its inherited Result with itself and a
 * direction, then returns it.
 */
using UnityEngine;

namespace Galvezo.Scene.Action.AutoBattle
{
    public abstract class Action
    {
        protected Action.Result result;

        public abstract Action.Result DoAction(Attitude attitude);

        public struct Result
        {
            public Action action;
            public Vector3 direction;
            public bool? isNormalAttack;
        }
    }
}

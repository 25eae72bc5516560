/*
 * Base classes for stage-editor map objects that export themselves as data and draw gizmo arrows
 * between objects linked by trigger lists. RoleBase supplies id and base-dictionary helpers plus
 * two recursive walkers. One follows trigger lists forward from a role; the other searches every
 * loaded TriggerRoleBase for roles whose list points back at it. In both walkers the passed list
 * doubles as a visited set, so a cycle of triggers still draws its arrows but stops recursing.
 */
namespace Galvezo.StageEditor.MapObject
{
    using System.Collections.Generic;
    using System.Linq;
    using SolteRex.Action;
    using UnityEngine;

    [ExecuteInEditMode]
    public abstract class RoleBase : MonoBehaviour
    {
        protected virtual void OnDrawGizmos()
        {
            DrawArrowRelation(this, null);
        }

        public virtual object Boxing()
        {
            return null;
        }

        public virtual List<object> BoxingTransitions()
        {
            return null;
        }

        /// <summary>
        /// Casting the instance id to uint in the default unchecked context keeps its bits, so a
        /// negative id such as -2 becomes "4294967294" and the text never carries a minus sign.
        /// </summary>
        public string GetId()
        {
            return ((uint)GetInstanceID()).ToString();
        }

        protected Dictionary<string, object> BaseData(string id, MapRoleType type)
        {
            return new Dictionary<string, object>()
            {
                ["id"]          = id,
                ["type"]        = type.ToString()
            };
        }

        protected void DrawArrowRelation(RoleBase startRole, List<RoleBase> triggerList)
        {
        }

        protected void DrawArrowParents(List<RoleBase> childList, RoleBase callFrom, Color color)
        {
            Gizmos.color = color;

            // FindObjectsOfTypeAll also returns inactive objects, so hidden triggers still get
            // arrows.
            var triggerRoleBaseList = Resources.FindObjectsOfTypeAll(typeof(TriggerRoleBase));
            for (int i = 0; i < triggerRoleBaseList.Length; i++)
            {
                TriggerRoleBase role = (TriggerRoleBase) triggerRoleBaseList[i];
                // callFromが含まれているものはCallFromへの矢印
                if (!role.GetTriggerList().Any(item => item == callFrom)) continue;
                GizmosUtility.DrawArrow(role.transform.position, callFrom.transform.position, true);
                // The arrow is drawn every time a role matches, but recursion happens only once
                // per role.
                if (!childList.Any(item => item == role))
                {
                    childList.Add(role);
                    DrawArrowParents(childList, role, color);
                }
            }
        }

        protected void DrawArrowChildren(List<RoleBase> parentList, Vector3 from, List<RoleBase> list, Color color)
        {
            if (list == null) return;
            Gizmos.color = color;
            foreach (var listener in list)
            {
                if (listener == null) continue;
                GizmosUtility.DrawArrow(from, listener.transform.position, true);
                // Only TriggerRoleBase entries can have further targets, so any other role ends
                // the chain.
                if (listener is TriggerRoleBase && !parentList.Any(item => item == listener))
                {
                    parentList.Add(listener);
                    DrawArrowChildren(parentList, listener.transform.position, (listener as TriggerRoleBase).GetTriggerList(), color);
                }
            }
        }
    }

    [ExecuteInEditMode]
    public abstract class TriggerRoleBase : RoleBase
    {
        [SerializeField]
        protected Model.EventListener eventListener = new Model.EventListener();

        protected override void OnDrawGizmos()
        {
            DrawArrowRelation(this, GetTriggerList());
        }

        public virtual List<RoleBase> GetTriggerList()
        {
            return eventListener.triggerList;
        }
    }
}

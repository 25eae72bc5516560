/*
 * Exports a guide role whose waypoint list, boxed against the object's transform, is the
 * parameter, together with transitions for a finish event and for each waypoint reached. Waypoint
 * events are numbered from 1 in list order. The trigger list merges the finish listener's roles
 * with every waypoint listener's roles. In the scene view it draws a portal at the object and
 * arrows linking consecutive waypoints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.StageEditor.MapObject.Model;
using UnityEngine;

namespace Galvezo.StageEditor.MapObject.Controller
{
    public class Guide : TriggerRoleBase
    {
        private const string eventName = "/guide-finish";
        private const string wayPointEventName = "/guide-point-reached";

        [SerializeField]
        private List<WayPoint> wayPointList = new List<WayPoint>();
        
        public override object Boxing()
        {
            var parameterDictionary = new Dictionary<string, object>();
            
            parameterDictionary["wayPoint"] = new WayPointList(wayPointList).Boxing(transform);

            var dic = BaseData(GetId(), SolteRex.Action.MapRoleType.Guide);
            dic["parameter"] = parameterDictionary;
            return dic;
        }

        public override List<object> BoxingTransitions()
        {
            var transitions =  new List<object>();
            transitions.Add(eventListener.Boxing(GetId() + eventName));
            // For example, the second waypoint's event name is id + "/guide-point-reached2".
            // Waypoints whose listener boxes to null or empty are dropped, but the remaining ones
            // keep the number of their list position.
            var pointListeners = wayPointList.Select((wayPoint, index) => wayPoint.eventListener.Boxing(GetId() + wayPointEventName + (index + 1)) as Dictionary<string, object>).Where(dict => dict != null && dict.Any()).Select(x => (object)x).ToList();
            var list = transitions.Concat(pointListeners).ToList();
            return list.Any() ? list : null;
        }


        public override List<RoleBase> GetTriggerList()
        {
            return eventListener.triggerList
			.Concat(wayPointList.SelectMany(x => x.eventListener.triggerList))
			.ToList();
		}

        protected override void OnDrawGizmos()
        {
            base.OnDrawGizmos();

            // ポータル描画
            Gizmos.color = Color.cyan;
            GizmosUtility.DrawPortal(transform.position, 0f, height: 4f);


            // Vector3.zero doubles as "no previous waypoint", so a waypoint whose domain position
            // is exactly zero draws no arrow to the next one.
            Vector3 beforeWayPointPosition = Vector3.zero;
            foreach (var waypoint in wayPointList)
            {
                if (beforeWayPointPosition != Vector3.zero)
                {
                    Gizmos.color = Color.cyan;
                    GizmosUtility.DrawArrow(transform.position + beforeWayPointPosition, transform.position + waypoint.GetDomainPosition(), true);
                }
                beforeWayPointPosition = waypoint.GetDomainPosition();
                waypoint.OnDrawGizmos(this.transform);
            }
        }
    }
}

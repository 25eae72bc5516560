/*
 * Holds the editor data for a list of waypoints and turns it into nested dictionaries and lists
 * for export. Each WayPoint keeps both a circular and a rectangular domain, but its domainType
 * picks which one is exported, drawn as a gizmo and asked for its position. WayPointList maps
 * Boxing over its entries with the same parent transform.
 */
namespace Galvezo.StageEditor.MapObject.Model
{
    using System.Collections.Generic;
    using System.Linq;
    using SolteRex.Action;
    using UnityEngine;

    [System.Serializable]
    public class WayPoint
    {
        public enum DomainType
        {
            Circle,
            Rectangle
        }
        
        [SerializeField]
        private DomainType domainType;
        [SerializeField]
        private GuideAutoMovePriority autoMovePriority;
        [SerializeField]
        private CircularDomain circle       = new CircularDomain();
        [SerializeField]
        private RectangularDomain rectangle = new RectangularDomain();
        [SerializeField]
        public EventListener eventListener  = new EventListener();
        
        /// <summary>
        /// Enums are stored as their int values, so with this declaration order Circle is 0 and
        /// Rectangle is 1, and reordering DomainType changes exported data. Only the selected
        /// domain is written under "domain", and a domainType outside the two cases leaves that key
        /// out.
        /// </summary>
        public object Boxing(Transform parent)
        {
            var dic = new Dictionary<string, object>();
            dic["domainType"] = (int)this.domainType;
            switch (domainType)
            {
                case DomainType.Circle:
                    dic["domain"] = circle.Boxing(parent);
                    break;
                case DomainType.Rectangle:
                    dic["domain"] = rectangle.Boxing(parent);
                    break;
            }
            dic["autoMovePriority"] = (int)this.autoMovePriority;
            return dic;
        }

        public void OnDrawGizmos(Transform parent)
        {
            switch (domainType)
            {
                case DomainType.Circle:
                    circle.OnDrawGizmos(parent.position, Color.magenta);
                    break;
                case DomainType.Rectangle:
                    rectangle.OnDrawGizmos(parent.position, Color.magenta);
                    break;
            }
        }

        /// <summary>
        /// Falls back to Vector3.zero only when domainType matches neither case.
        /// </summary>
        public Vector3 GetDomainPosition()
        {
            switch (domainType)
            {
                case DomainType.Circle:
                    return circle.transform.position;
                case DomainType.Rectangle:
                    return rectangle.transform.position;
            }

            return Vector3.zero;
        }
    }
    
    [System.Serializable]
    public class WayPointList
    {
        public List<WayPoint> wayPoints = new List<WayPoint>();

        /// <summary>
        /// Keeps the caller's list itself, replacing the initializer's empty list.
        /// </summary>
        public WayPointList(List<WayPoint> wayPointList)
        {
            wayPoints = wayPointList;
        }

        public object Boxing(Transform parent)
        {
            return wayPoints.Select(x => x.Boxing(parent)).ToList();
        }
    }
}

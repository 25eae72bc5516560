/*
 * Exports a presentation camera role. An ordered list of camera moves is exported together with a
 * fixed flag and the last move's duration. Each move's listener can fire its own transition.
 * Transitions are numbered from 1 in list order, and listeners that box to null or empty are
 * dropped; the method returns null when none remain. When the object is selected, the editor draws
 * arrows between consecutive move positions and a direction marker at each move.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.StageEditor.MapObject.Model;
using SolteRex.Action;
using UniRx;
using UnityEngine;

namespace Galvezo.StageEditor.MapObject.Controller
{
    using PresentationCameraMoving = Galvezo.StageEditor.MapObject.Model.PresentationCameraMoving;
    public class PresentationCamera : TriggerRoleBase
    {
        private const string eventName = "/presentation-camera-finish";

        [SerializeField]
        public List<PresentationCameraMoving> movingList = new List<PresentationCameraMoving>();

        [SerializeField]
        public bool isFixed;

        [SerializeField]
        public float lastMovingDuration;

        public override object Boxing()
        {
            // Export needs at least one camera move; the object name in the message identifies
            // which placed object lacks one.
            if (movingList.Count == 0)
            {
                throw new System.ArgumentException(string.Format("{0}:演出カメラオブジェクトに移動設定が1つも設定されていません。", gameObject.name));
            }

            var parameterDictionary = new Dictionary<string, object>();
            parameterDictionary["isFixed"] = isFixed;
            parameterDictionary["lastMovingDuration"] = lastMovingDuration;
            parameterDictionary["movingList"] = new PresentationCameraMovingList(movingList).Boxing();
            var dic = BaseData(GetId(), MapRoleType.PresentationCamera);
            dic["parameter"] = parameterDictionary;
            return dic;
        }

        public override List<object> BoxingTransitions()
        {
            // For example, the third move's event name is id + "/presentation-camera-finish3".
            var list = movingList
                .Select((moving, index) => moving.listener.Boxing(GetId() + eventName + (index + 1)) as Dictionary<string, object>)
                .Where(dict => dict != null && dict.Any())
                .Select(x => x as object)
                .ToList();

            if(list.Any()==false)
            {
                return null;
            }
            return list;
        }


        public override List<RoleBase> GetTriggerList()
        {
            // Returns the roles from every move's listener in list order; duplicates across moves
            // are kept.
            return movingList.SelectMany(x => x.listener.triggerList).ToList();
        }

        private void OnDrawGizmosSelected()
        {
            DrawAllTransitionArrows();
            DrawAllRotations();
        }

        private void DrawAllTransitionArrows()
        {
            var originalColor = Gizmos.color;
            Gizmos.color = Color.cyan;
            // Buffer(2, 1) yields sliding pairs. Moves A, B and C give [A,B], [B,C] and a trailing
            // [C], and the count check drops the trailing one.
            movingList.ToObservable()
            .Buffer(2, 1)
            .Where(x => x.Count == 2)
            .Subscribe(DrawTransitionArrow);
            Gizmos.color = originalColor;
        }
        
        private void DrawTransitionArrow(IList<PresentationCameraMoving> pair)
        {
            GizmosUtility.DrawArrow(pair[0].transform.position, pair[1].transform.position);
        }

        private void DrawAllRotations()
        {
            var originalColor = Gizmos.color;
            Gizmos.color = Color.blue;
            for (int i = 0; i < movingList.Count; i++)
            {
                GizmosUtility.DrawDirection(movingList[i].transform.position, movingList[i].transform.rotation);
            }
            Gizmos.color = originalColor;
        }
    }
}

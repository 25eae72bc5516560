/*
 * Exports the number of triggers a counter role needs as its parameter under the trigger-counter
 * role type, and binds its listener to the id followed by '/trigger-counter'.
 */
namespace Galvezo.StageEditor.MapObject.Controller
{
    using System.Collections.Generic;
    using UnityEngine;
    using SolteRex.Action;

    /// <summary>
    /// Trigger回数を監視するオブジェクト
    /// </summary>
    public class TriggerCounter : TriggerRoleBase
    {
        /// <summary>
        ///　Trigger回数を監視するオブジェクトのイベント名
        /// </summary>
        private const string eventName = "/trigger-counter";

        /// <summary>
        /// Triggerされてイベントを通知するまでの回数
        /// </summary>
        [SerializeField]
        private int triggerCount;

        /// <summary>
        /// JSONに変換
        /// </summary>
        public override object Boxing()
        {
            var param = new Dictionary<string, object>();
            // Written as stored; an int field left unset serializes as 0.
            param["triggerCount"] = triggerCount;

            var result = this.BaseData(this.GetId(), MapRoleType.triggerCounter);
            result["parameter"] = param;

            return result;
        }

        /// <summary>
        /// Transitions部分にあたるJSONに変換
        /// </summary>
        public override List<object> BoxingTransitions()
        {
            // When the listener has no targets it boxes to null, so this list then holds a single
            // null.
            return new List<object>
            {
                eventListener.Boxing(this.GetId() + eventName)
            };
        }
    }
}

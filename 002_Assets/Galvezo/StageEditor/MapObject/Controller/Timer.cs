/*
 * Exports a timer role's countdown length and display flag as its parameter under the timer role
 * type, and binds its listener to the id followed by '/timer'.
 */
namespace Galvezo.StageEditor.MapObject.Controller
{
    using System.Collections.Generic;
    using UnityEngine;
    using SolteRex.Action;

    /// <summary>
    /// 時限式のオブジェクト
    /// </summary>
    public class Timer : TriggerRoleBase
    {
        /// <summary>
        /// 時限式の終了時のイベント名
        /// </summary>
        private const string eventName = "/timer";

        /// <summary>
        /// 監視を開始してから通知されるまでの時間
        /// </summary>
        [SerializeField]
        private float countTime;

        /// <summary>
        /// カウントダウン表示するかどうか
        /// </summary>
        [SerializeField]
        private bool display;

        /// <summary>
        /// JSONに変換
        /// </summary>
        public override object Boxing()
        {
            var param = new Dictionary<string, object>();
            // Both values are written exactly as stored, with no conversion or range check here.
            param["countTime"] = countTime;
            param["display"] = display;

            var result = this.BaseData(this.GetId(), MapRoleType.timer);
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

        /// <summary>
        /// Read-only accessor for the serialized display flag, which Boxing also exports.
        /// </summary>
        public bool IsDisplay()
        {
            return display;
        }
    }
}

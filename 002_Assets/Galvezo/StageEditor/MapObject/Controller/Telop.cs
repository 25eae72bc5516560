/*
 * Exports a telop role's category, message list and optional display timing as its parameter,
 * wrapped with BaseData under the telop role type. BoxingTransitions binds its listener to the id
 * followed by '/telop'.
 */
namespace Galvezo.StageEditor.MapObject.Controller
{
    using System.Collections.Generic;
    using UnityEngine;
    using SolteRex.Action;

    /// <summary>
    /// テロップ表示のオブジェクト
    /// </summary>
    public class Telop : TriggerRoleBase
    {
        /// <summary>
        /// イベント名
        /// </summary>
        private const string eventName = "/telop";

        /// <summary>
        /// テロップのカテゴリ
        /// </summary>
        [SerializeField]
        private TelopCategory telopCategory;

        /// <summary>
        /// テロップのメッセージのリスト
        /// </summary>
        [SerializeField]
        private List<string> messageList;

        /// <summary>
        /// 表示タイミングを個別に設定するかどうか
        /// </summary>
        [SerializeField]
        private bool triggerTimingCustomize;

        /// <summary>
        /// 表示タイミング
        /// </summary>
        [SerializeField]
        private float triggerTiming;

        /// <summary>
        /// JSONに変換
        /// </summary>
        public override object Boxing()
        {
            var param = new Dictionary<string, object>();
            // The enum value itself is stored, not its name, so its written form depends on the
            // JSON serializer; UiPointing, by contrast, stores ToString results.
            param["telopCategory"] = telopCategory;
            param["messageList"] = messageList;
            param["triggerTimingCustomize"] = triggerTimingCustomize;

            // triggerTiming is written only while customizing is on; otherwise the key is left out
            // of the output and only the false flag remains.
            if (triggerTimingCustomize)
            {
                param["triggerTiming"] = triggerTiming;
            }

            var result = this.BaseData(this.GetId(), MapRoleType.telop);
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

/*
 * Exports a UI pointer role's icon kind, display type and offset as its parameter under the
 * uiPointing role type, and binds its listener to the id followed by '/ui_pointing'.
 */
namespace Galvezo.StageEditor.MapObject.Controller
{
    using System.Collections.Generic;
    using UnityEngine;
    using SolteRex.Action;
    /// <summary>
    /// UI指示オブジェクト
    /// </summary>
    public class UiPointing : TriggerRoleBase
    {
        /// <summary>
        /// イベント名
        /// </summary>
        private const string eventName = "/ui_pointing";

        /// <summary>
        /// 表示アイコンの種類
        /// </summary>
        [SerializeField]
        private UiPointingIconType iconType;

        /// <summary>
        /// 指示ギズモの表示タイプ
        /// </summary>
        [SerializeField]
        private UiPointingType type;

        /// <summary>
        /// ギズモの表示オフセット
        /// </summary>
        [SerializeField]
        private Vector3 offset;

        /// <summary>
        /// JSONに変換
        /// </summary>
        public override object Boxing()
        {
            var param = new Dictionary<string, object>();

            // Both enums are written as their member names through ToString, so renaming an enum
            // member changes the output.
            param["iconType"] = this.iconType.ToString();
            param["type"] = this.type.ToString();
            // The offset is flattened to [x, y, z] as it stands and is not combined with the
            // object's transform.
            param["offset"] = new List<float> { this.offset.x, this.offset.y, this.offset.z };

            var result = this.BaseData(this.GetId(), MapRoleType.uiPointing);
            result["parameter"] = param;

            return result;
        }

        /// <summary>
        /// Transitions部分にあたるJSONに変換
        /// </summary>
        public override List<object> BoxingTransitions()
        {
            return new List<object>
            {
                eventListener.Boxing(this.GetId() + eventName)
            };
        }
    }
}

/*
 * A circular area that draws a circle at the parent position plus its offset and exports its
 * radius together with its parent-relative transform.
 */
namespace Galvezo.StageEditor.MapObject.Model
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// 円の範囲クラス
    /// </summary>
    [Serializable]
    public class CircularDomain : AbstractDomain
    {
        /// <summary>
        /// 半径
        /// </summary>
        public float radius;

        /// <summary>
        /// ギズモのコールバック
        /// </summary>
        public override void OnDrawGizmos(Vector3 parentPosition, Color color)
        {
            Gizmos.color = color;

            // Raised 0.01 on Y so that the circle is drawn just above the point's own height.
            var up = Vector3.up * 0.01f;
            GizmosUtility.DrawCircle(parentPosition + this.transform.position + up, radius);
        }

        /// <summary>
        /// Jsonへ出力
        /// </summary>
        public override object Boxing(Transform parent)
        {
            var param = new Dictionary<string, object>();
            param["radius"] = radius;

            // The base overload adds 'transform' into this same dictionary and returns it.
            return Boxing(parent, param);
        }
    }
}

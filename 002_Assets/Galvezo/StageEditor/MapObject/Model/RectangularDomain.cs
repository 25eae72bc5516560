/*
 * A rectangular area that draws a rectangle turned by its own rotation at the parent position plus
 * its offset, and exports its two rect sizes together with its parent-relative transform.
 */
namespace Galvezo.StageEditor.MapObject.Model
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// 矩形の範囲クラス
    /// </summary>
    [Serializable]
    public class RectangularDomain : AbstractDomain
    {
        /// <summary>
        /// 矩形
        /// </summary>
        public Vector2 rect;

        /// <summary>
        /// ギズモのコールバック
        /// </summary>
        public override void OnDrawGizmos(Vector3 parentPosition, Color color)
        {
            // The gizmo colour and matrix are saved here and restored below, so the change does
            // not spill into other drawing.
            var c = Gizmos.color;
            var m = Gizmos.matrix;
            Gizmos.color = color;
            Gizmos.matrix = Matrix4x4.TRS(parentPosition + this.transform.position, this.transform.rotation, Vector3.one);

            // Because the matrix already holds the position and rotation, the rectangle is drawn
            // at the local origin, raised 0.01 on Y.
            var up = Vector3.up * 0.01f;
            GizmosUtility.DrawRectangle(up, rect.x, rect.y, false);

            Gizmos.color = c;
            Gizmos.matrix = m;
        }

        /// <summary>
        /// Jsonへ出力
        /// </summary>
        public override object Boxing(Transform parent)
        {
            var param = new Dictionary<string, object>();
            // Written as [x, y].
            param["rect"] = new List<float> { rect.x, rect.y };

            return Boxing(parent, param);
        }
    }
}

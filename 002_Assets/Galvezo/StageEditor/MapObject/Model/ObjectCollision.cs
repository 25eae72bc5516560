/*
 * A collision shape with a transform. Boxing writes the shape name and the parent-relative
 * transform, and the gizmo draws a red wire box or capsule at the parent position plus the offset.
 */
namespace Galvezo.StageEditor.MapObject.Model
{
    using System.Collections.Generic;
    using UnityEngine;
    using SolteRex.Action;

    /// <summary>
    /// 当たり判定
    /// </summary>
    [System.Serializable]
    public class ObjectCollision
    {
        /// <summary>
        /// タイプ
        /// </summary>
        public HitShape type;

        /// <summary>
        /// 位置情報
        /// </summary>
        public ObjectTransform transform = new ObjectTransform();

        /// <summary>
        /// JSONに変換
        /// </summary>
        public object Boxing(Transform parent)
        {
            var param = new Dictionary<string, object>();
            param["type"] = this.type.ToString();
            param["transform"] = this.transform.Boxing(parent);

            return param;
        }

        /// <summary>
        /// ギズモ表示
        /// </summary>
        public void OnDrawGizmos(Vector3 parentPosition)
        {
            // The gizmo colour and matrix are saved here and restored at the end, so callers keep
            // their own gizmo state.
            var c = Gizmos.color;
            var m = Gizmos.matrix;
            Gizmos.color = Color.red;
            // Scale is left out of the matrix and applied through the shape sizes instead.
            Gizmos.matrix = Matrix4x4.TRS(parentPosition + this.transform.position, this.transform.rotation, Vector3.one);
            // A HitShape value other than box or capsule draws nothing.
            switch (type)
            {
                case HitShape.box:
                    Gizmos.DrawWireCube(Vector3.zero, this.transform.scale);
                    break;
                case HitShape.capsule:
                    // The capsule ends sit half the Y scale above and below the centre, so a
                    // scale.y of 2 puts them at -1 and +1.
                    var vec = Vector3.up * (this.transform.scale.y * 0.5f);
                    DebugExtension.DrawCapsule(-vec, vec, Color.red, this.transform.scale.x);
                    break;
            }

            Gizmos.color = c;
            Gizmos.matrix = m;
        }
    }
}

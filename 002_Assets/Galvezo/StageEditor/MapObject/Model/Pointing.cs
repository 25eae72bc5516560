/*
 * A circle of a given radius at an offset from a parent. It is drawn as a gizmo and boxed as its
 * radius plus its parent-relative transform, and serves as a spawn area point and as the player
 * start.
 */
namespace Galvezo.StageEditor.MapObject.Model
{
    using UnityEngine;

    /// <summary>
    /// 指示位置
    /// </summary>
    [System.Serializable]
    public class Pointing
    {
        /// <summary>
        /// 半径
        /// </summary>
        public float radius;

        /// <summary>
        /// 位置情報
        /// </summary>
        public ObjectTransform transform = new ObjectTransform();

        /// <summary>
        /// ギズモ用のコールバック
        /// </summary>
        public void OnDrawGizmos(Vector3 parentPosition, Color color)
        {
            Gizmos.color = color;

            // Only the offset's position is used, so rotation and scale have no effect on the
            // drawn circle.
            GizmosUtility.DrawCircle(parentPosition + this.transform.position, this.radius);
        }

        /// <summary>
        /// JSONに変換
        /// </summary>
        public object Boxing(Transform parent)
        {
            return new System.Collections.Generic.Dictionary<string, object>()
            {
                { "radius", this.radius },
                { "transform", this.transform.Boxing(parent) }
            };
        }
    }
}

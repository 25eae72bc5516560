/*
 * Base for area shapes: each subclass draws its own gizmo and adds its shape fields, then calls
 * the protected Boxing overload to add the shared transform to the same dictionary.
 */
namespace Galvezo.StageEditor.MapObject.Model
{
    using System.Collections.Generic;
    using UnityEngine;
    /// <summary>
    /// 抽象位置クラス
    /// </summary>
    public abstract class AbstractDomain
    {
        /// <summary>
        /// 位置情報
        /// </summary>
        public ObjectTransform transform = new ObjectTransform();

        /// <summary>
        /// ギズモのコールバック
        /// </summary>
        public abstract void OnDrawGizmos(Vector3 parentPosition, Color color);

        /// <summary>
        /// Jsonへ出力
        /// </summary>
        public abstract object Boxing(Transform parent);

        /// <summary>
        /// BoxingのBase部分
        /// </summary>
        protected object Boxing(Transform parent, Dictionary<string, object> param)
        {
            // The transform is boxed relative to the parent, so position becomes the parent
            // position plus the offset, and scale becomes each axis multiplied by the parent's
            // lossy scale.
            param["transform"] = this.transform.Boxing(parent);

            return param;
        }
    }
}

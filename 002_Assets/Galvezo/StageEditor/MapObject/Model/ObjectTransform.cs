/*
 * Position and rotation, plus scale in the subclass, converted into dictionaries of float lists
 * for JSON. Each class has a parent-relative Boxing that offsets the position by the parent's, and
 * a fixed Boxing that writes the stored values. ObjectTransform builds on the base ConvertObject
 * and adds a 'scale' entry to its result.
 */
namespace Galvezo.StageEditor.MapObject.Model
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// 位置情報へのJSON変換責務を持つ
    /// </summary>
    [System.Serializable]
    public class ObjectTransformWithoutScale
    {
        /// <summary>
        /// 位置
        /// </summary>
        public Vector3 position;

        /// <summary>
        /// 角度
        /// </summary>
        public Quaternion rotation;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ObjectTransformWithoutScale()
        {
            this.position = Vector3.zero;
            this.rotation = Quaternion.identity;
        }

        /// <summary>
        /// JSONに変換
        /// </summary>
        public virtual object Boxing(Transform parent)
        {
            // Only position is made relative to the parent: the parent's rotation is neither
            // applied to the offset nor combined with the stored rotation.
            var position = parent.position + this.position;
            var rotation = this.rotation;

            return this.ConvertObject(position, rotation);
        }

        /// <summary>
        /// JSONに変換(Transform情報が固定の時使用)
        /// </summary>
        public virtual object Boxing()
        {
            return this.ConvertObject(this.position, this.rotation);
        }

        protected virtual object ConvertObject(Vector3 pos, Quaternion rot)
        {
            return new Dictionary<string, object>()
            {
                { "position", new List<float> { pos.x, pos.y, pos.z } },
                { "rotation", new List<float> { rot.x, rot.y, rot.z, rot.w } },
            };
        }
    }

    /// <summary>
    /// 位置情報へのJSON変換責務を持つ
    /// </summary>
    [System.Serializable]
    public class ObjectTransform : ObjectTransformWithoutScale
    {
        /// <summary>
        /// 大きさ
        /// </summary>
        public Vector3 scale;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ObjectTransform()
        {
            // The base constructor runs first, so position and rotation also start at zero and
            // identity here.
            this.scale = Vector3.one;
        }

        /// <summary>
        /// JSONに変換
        /// </summary>
        public override object Boxing(Transform parent)
        {
            var position = parent.position + this.position;
            var rotation = this.rotation;
            // Scale is a per-axis product with the parent's lossy scale: a parent of (2,1,1) and
            // an own scale of (1,3,1) give (2,3,1).
            var scale = new Vector3(parent.lossyScale.x * this.scale.x, parent.lossyScale.y * this.scale.y, parent.lossyScale.z * this.scale.z);

            return this.ConvertObject(position, rotation, scale);
        }

        /// <summary>
        /// Fixed variant that writes only the stored position, rotation and scale, with no parent.
        /// </summary>
        public override object Boxing()
        {
            return this.ConvertObject(this.position, this.rotation, this.scale);
        }

        private object ConvertObject(Vector3 pos, Quaternion rot, Vector3 sca)
        {
            // Resolves to the two-argument base method, whose base version returns a dictionary,
            // and then adds scale to that same map.
            var @object = ConvertObject(pos, rot) as Dictionary<string, object>;
            @object["scale"] = new List<float> { sca.x, sca.y, sca.z };

            return @object;
        }
    }
}

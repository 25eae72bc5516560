/*
 * Names a 3D model and holds its transform. Validate checks that the parent's first child has this
 * name, ignoring case, and copies that child's world position, rotation and lossy scale into the
 * transform. Boxing writes the transform without a parent, so its output reflects the child only
 * after Validate has run.
 */
namespace Galvezo.StageEditor.MapObject.Model
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// 3Dモデル
    /// </summary>
    [System.Serializable]
    public class Model
    {
        /// <summary>
        /// モデル名
        /// </summary>
        public string name;

        /// <summary>
        /// トランスフォーム
        /// </summary>
        public ObjectTransform transform;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Model()
        {
            this.name = string.Empty;
            transform = new ObjectTransform();
        }

        private void SetTransform(Transform t)
        {
            // World-space values are copied, not local ones, and lossyScale carries the scale of
            // every ancestor.
            transform.position = t.position;
            transform.rotation = t.rotation;
            transform.scale = t.lossyScale;
        }

        /// <summary>
        /// JSONに変換
        /// </summary>
        public object Boxing()
        {
            return new Dictionary<string, object>()
            {
                { "name", name.ToLower() },
                { "transform", transform.Boxing() },
            };
        }

        public void Validate(Transform parent, string roleName)
        {
            // A missing name fails first, before the child is examined.
            if (string.IsNullOrEmpty(this.name))
            {
                throw new ArgumentException(string.Format("{0}のモデル名が設定されていません。", roleName));
            }

            // モデルが設定されているかチェック
            var child = parent.GetChild(0);
            // Only the first child is checked, and both names are lower-cased before comparing, so
            // 'Rock' and 'rock' match.
            if (child == null)
            {
                throw new ArgumentException(string.Format("{0}のモデルが生成されていません。", roleName));
            }
            else if (child.name.ToLower() != this.name.ToLower())
            {
                throw new ArgumentException(string.Format("{0}の指定された名前と生成されたモデルの名前が違います。", roleName));
            }

            // Reached only when the names match, so the stored transform always comes from the
            // verified child.
            SetTransform(child);
        }
    }
}

/*
 * Spine effects in a skit are positioned, layered, optionally mirrored and played. They get the
 * same move, shake, jump and fade helpers as the image sprites, by passing their RectTransform to
 * AbstractSprite's static methods. Set must run first, because it fills the cached RectTransform
 * that every helper and Position read.
 */
using Galvezo.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Galvezo.UI.Skit
{
    public class Manpu : SpineUIController, ISprite
    {
        RectTransform rect;

        /// <summary>
        /// 表示レイヤー
        /// </summary>
        public int Layer { get; private set; }

        /// <summary>
        /// Rectの現在位置
        /// </summary>
        public Vector2 Position => rect.anchoredPosition;

        /// <summary>
        /// 指定した名前でスパインを再生する
        /// </summary>
        public void Set(string animationName, Vector2 position, int layer, bool invert, Action onComplete)
        {
            Layer = layer;
            SortingSpritesByLayerParameter(transform.parent);

            rect = GetComponent<RectTransform>();
            rect.anchoredPosition = position;

            // A name ending in "loop", such as "idle_loop", sets Loop before playback starts.
            Loop = animationName.EndsWith("loop");
            Play(animationName, onComplete);

            // A 180° turn around the Y axis mirrors the effect horizontally.
            rect.localEulerAngles = invert ? new Vector3(0f, 180f, 0f) : Vector3.zero;
        }

        // AbstractSpriteのコードの複製
        #region CopyFromAbstractSprite
        /// <summary>
        /// 表示レイヤーが低いオブジェクトを前面に移動させる
        /// </summary>
        void SortingSpritesByLayerParameter(Transform parent)
        {
            // Only Manpu siblings are reordered here, so image sprites under the same parent stay
            // where they are. Their order relative to the Manpu depends on which sort ran last.
            var list = new List<Manpu>();

            foreach (Transform child in parent)
            {
                var abstract_sprite = child.GetComponent<Manpu>();
                if (abstract_sprite) list.Add(abstract_sprite);
            }

            // Manpu are sorted ascending by Layer and each is moved to the end, so the highest
            // Layer is drawn in front.
            list.Sort((a, b) => a.Layer.CompareTo(b.Layer));
            list.ForEach(i => i.transform.SetAsLastSibling());
        }

        /// <summary>
        /// フェードアウトして削除する（InstanceMethodverison）
        /// </summary>
        public void Leave(float duration, Action onComplete)
        {
            AbstractSprite.Leave(rect, duration, onComplete);
        }

        /// <summary>
        /// 削除アニメーションを途中で打ち切る
        /// </summary>
        public void CancelLeaving()
        {
            // Cancels every tween on this GameObject and fires their completion callbacks, so a
            // running Leave finishes its destroy at once.
            LeanTween.cancel(gameObject, true);
        }

        /// <summary>
        /// 指定分だけ移動する（Instance Method Version）
        /// </summary>
        public void Move(Vector2 displacement, float duration, Action onComplete)
        {
            AbstractSprite.Move(rect, displacement, duration, onComplete);
        }

        /// <summary>
        /// 移動アニメーションを途中で打ち切り、定位置に置く
        /// </summary>
        public void CancelMoving(Vector2 definitivePosition)
        {
            AbstractSprite.CancelMoving(rect, definitivePosition);
        }

        /// <summary>
        /// 立ち絵を左右に震わせるアニメーションを行う（InstanceMethodVersion）
        /// </summary>
        public void Shake(float amplitude, int repeat, float duration, Action onComplete)
        {
            AbstractSprite.Shake(rect, amplitude, repeat, duration, onComplete);
        }

        /// <summary>
        /// 立ち絵を上下に震わせるアニメーションを行う（InstanceMethodVersion）
        /// </summary>
        public void Jump(float amplitude, int repeat, float duration, Action onComplete)
        {
            AbstractSprite.Jump(rect, amplitude, repeat, duration, onComplete);
        }
        #endregion CopyFromAbstractSprite
    }
}

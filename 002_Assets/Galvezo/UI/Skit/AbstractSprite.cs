/*
 * Image-based skit sprites share a layered drawing order and LeanTween motions here. Each
 * animation is a static method that works on any RectTransform, plus an instance wrapper that
 * passes the sprite's own rectTransform, so other types can reuse the motions without inheriting.
 * Move, Shake and Jump work on localPosition and capture the starting point at call time, while
 * CancelMoving snaps anchoredPosition. Layer only affects drawing once
 * SortingSpritesByLayerParameter reorders the siblings under a parent.
 */
using Galvezo.Skit.Component;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Skit
{
    /// <summary>
    /// 立ち絵の共通動作をまとめたアブストラクトクラス
    /// </summary>
    public abstract class AbstractSprite : Image, ISprite
    {
        protected AbstractSprite() { }

        /// <summary>
        /// 表示レイヤー
        /// </summary>
        public int Layer { get; set; }

        /// <summary>
        /// Rectの現在位置
        /// </summary>
        public Vector2 Position => rectTransform.anchoredPosition;

        //--------------------------------
        // 削除・移動
        //--------------------------------
        #region Leave
        /// <summary>
        /// フェードアウトして削除する
        /// </summary>
        /// <param name="target">フェードアウトさせるRect</param>
        /// <param name="duration">フェードアウト時間</param>
        /// <param name="onComplete">削除後してに行う動作（ラムダで指定）</param>
        public static void Leave(RectTransform target, float duration, Action onComplete)
        {
            // easeInQuart keeps the sprite nearly opaque at first and drops it quickly at the end.
            // The callback runs before Destroy, so onComplete can still read the object.
            LeanTween.alpha(target, 0f, duration).setEase(LeanTweenType.easeInQuart).setOnComplete(() =>
            {
                onComplete?.Invoke();
                Destroy(target.gameObject);
            });
        }

        /// <summary>
        /// フェードアウトして削除する（InstanceMethodverison）
        /// </summary>
        public void Leave(float duration, Action onComplete)
        {
            Leave(rectTransform, duration, onComplete);
        }

        /// <summary>
        /// 削除アニメーションを途中で打ち切る
        /// </summary>
        public void CancelLeaving()
        {
            // Passing true makes LeanTween fire the completion callbacks of the cancelled tweens,
            // so a running Leave still calls onComplete and destroys the object at once. Any other
            // tween on this GameObject is cancelled too.
            LeanTween.cancel(gameObject, true);
        }
        #endregion Leave

        #region Move
        /// <summary>
        /// 指定分だけ移動する
        /// </summary>
        /// <param name="target">移動させるRect</param>
        /// <param name="displacement">移動量</param>
        /// <param name="duration">移動時間</param>
        /// <param name="onComplete">移動後に行う処理</param>
        public static void Move(RectTransform target, Vector2 displacement, float duration, System.Action onComplete)
        {
            // The goal is relative to localPosition at call time, so a second Move before the
            // first ends adds its displacement to a midway point; z is kept.
            LeanTween.moveLocal(
                target.gameObject,
                target.localPosition + new Vector3(displacement.x, displacement.y, 0f),
                duration
            ).setEase(LeanTweenType.easeInOutCubic).setOnComplete(onComplete);
        }

        /// <summary>
        /// 指定分だけ移動する（Instance Method Version）
        /// </summary>
        public virtual void Move(Vector2 displacement, float duration, System.Action onComplete)
        {
            Move(rectTransform, displacement, duration, onComplete);
        }

        /// <summary>
        /// 移動アニメーションを途中で打ち切り、定位置に置く
        /// </summary>
        /// <param name="target">移動をキャンセルする対象</param>
        /// <param name="definitivePosition">定位置</param>
        public static void CancelMoving(RectTransform target, Vector2 definitivePosition)
        {
            // Completion callbacks of the cancelled tweens run first, and the position set
            // afterwards overrides where they left it.
            LeanTween.cancel(target.gameObject, true);
            target.anchoredPosition = definitivePosition;
        }

        /// <summary>
        /// 移動アニメーションを途中で打ち切り、定位置に置く
        /// </summary>
        public void CancelMoving(Vector2 definitivePosition)
        {
            CancelMoving(rectTransform, definitivePosition);
        }
        #endregion Move

        #region Shake
        /// <summary>
        /// 立ち絵を左右に震わせるアニメーションを行う
        /// </summary>
        /// <param name="target">アニメーションの対象</param>
        /// <param name="amplitude">振幅</param>
        /// <param name="repeat">繰り返し回数</param>
        /// <param name="onComplete">コンプリート時の処理</param>
        public static void Shake(RectTransform target, float amplitude, int repeat, float duration, Action onComplete)
        {
            // The rest position is captured now, so a shake started mid-move returns to that
            // midway point and not to the move's goal.
            var defPos = target.localPosition;
            var leftPos = defPos + Vector3.left * amplitude;
            var rightPos = defPos + Vector3.right * amplitude;

            var seq = LeanTween.sequence(true);
            // The first and last legs cover one amplitude in duration/4, and each middle leg
            // covers two amplitudes in duration/2, so the speed stays even. The whole shake takes
            // repeat × duration: repeat 3 and duration 0.4 give 0.1 + 0.2 + 2 × 0.4 + 0.1 = 1.2 s.
            seq.append(LeanTween.moveLocal(target.gameObject, rightPos, duration / 4).setEase(LeanTweenType.easeInOutCubic));
            seq.append(LeanTween.moveLocal(target.gameObject, leftPos, duration / 2).setEase(LeanTweenType.easeInOutCubic));

            // The loop starts at 1 because the opening right-left pair already counts as one
            // cycle, so repeat 0 and repeat 1 both give a single cycle.
            for (int i = 1; i < repeat; i++)
            {
                seq.append(LeanTween.moveLocal(target.gameObject, rightPos, duration / 2).setEase(LeanTweenType.easeInOutCubic));
                seq.append(LeanTween.moveLocal(target.gameObject, leftPos, duration / 2).setEase(LeanTweenType.easeInOutCubic));
            }

            seq.append(LeanTween.moveLocal(target.gameObject, defPos, duration / 4).setEase(LeanTweenType.easeInOutCubic));
            seq.append(onComplete);
        }

        /// <summary>
        /// 立ち絵を左右に震わせるアニメーションを行う（InstanceMethodVersion）
        /// </summary>
        public virtual void Shake(float amplitude, int repeat, float duration, Action onComplete)
        {
            Shake(rectTransform, amplitude, repeat, duration, onComplete);
        }
        #endregion Shake

        #region Jump
        /// <summary>
        /// 立ち絵を上下に震わせるアニメーションを行う
        /// </summary>
        /// <param name="target">アニメーションの対象</param>
        /// <param name="amplitude">振幅</param>
        /// <param name="repeat">繰り返し回数</param>
        /// <param name="onComplete">コンプリート時の処理</param>
        public static void Jump(RectTransform target, float amplitude, int repeat, float duration, Action onComplete)
        {
            var defPos = target.localPosition;
            var upPos = defPos + Vector3.up * amplitude;

            var seq = LeanTween.sequence(true);

            // Each cycle rises with easeOutQuart, slowing at the top, and falls with easeInQuart,
            // speeding up on the way down. The total time is repeat × duration, and repeat 0 adds
            // no movement.
            for (int i = 0; i < repeat; i++)
            {
                seq.append(LeanTween.moveLocal(target.gameObject, upPos, duration / 2).setEase(LeanTweenType.easeOutQuart));
                seq.append(LeanTween.moveLocal(target.gameObject, defPos, duration / 2).setEase(LeanTweenType.easeInQuart));
            }

            seq.append(onComplete);
        }

        /// <summary>
        /// 立ち絵を上下に震わせるアニメーションを行う（InstanceMethodVersion）
        /// </summary>
        public virtual void Jump(float amplitude, int repeat, float duration, Action onComplete)
        {
            Jump(rectTransform, amplitude, repeat, duration, onComplete);
        }
        #endregion Jump

        /// <summary>
        /// 表示レイヤーが低いオブジェクトを前面に移動させる
        /// </summary>
        public static void SortingSpritesByLayerParameter(Transform parent)
        {
            var list = new List<AbstractSprite>();

            // Only direct children are visited, and only those with an AbstractSprite are
            // reordered, so other children end up ahead of them.
            foreach (Transform child in parent)
            {
                var abstract_sprite = child.GetComponent<AbstractSprite>();
                if (abstract_sprite) list.Add(abstract_sprite);
            }

            // Sprites are sorted ascending by Layer and each is moved to the last sibling in turn,
            // so the highest Layer ends last and Unity UI draws it in front. For example, Layers
            // 2, 0, 1 end in the order 0, 1, 2. List.Sort is not stable, so sprites with equal
            // Layers may swap.
            list.Sort((a, b) => a.Layer.CompareTo(b.Layer));
            list.ForEach(i => i.transform.SetAsLastSibling());
        }
    }
}

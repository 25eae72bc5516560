/*
 * A character portrait is placed, layered and faded in from a sprite loaded asynchronously. It is
 * later swapped by cross-fading through a separate child Image that holds the new sprite until
 * that image is fully opaque.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Galvezo.Asset;
using Galvezo.Skit.Component;

namespace Galvezo.UI.Skit
{
    /// <summary>
    /// キャラクター1人分の立ち絵を管理するクラス
    /// </summary>
    public class CharacterSprite : AbstractSprite
    {
        /// <summary>
        /// 引数に応じたキャラクターを表示する
        /// </summary>
        /// <param name="popImage">表示に必要な情報がまとまっている構造体</param>
        /// <param name="resize">原寸大に合わせるかどうか</param>
        public void Set(PopImage popImage, bool resize = true)
        {
            Layer = popImage.Layer;
            // Layer and position apply immediately, but the image only appears once the load below
            // completes.
            SortingSpritesByLayerParameter(transform.parent);

            rectTransform.anchoredPosition = popImage.Position;

            SkitLoader.LoadCharacterAsync(popImage.Name).Subscribe(sprite =>
            {
                // A missing sprite is only logged, and the steps below still run with it.
                if (!sprite) Debug.LogWarning($"指定された画像が見つかりませんでした。\nファイル名：{name}");

                this.sprite = sprite;

                if (resize) SetNativeSize();

                preserveAspect = true;
                // The portrait starts at zero alpha so the fade below runs from fully transparent,
                // and popImage.Complete fires when alpha reaches 1.
                color = new Color(1f, 1f, 1f, 0f);
                raycastTarget = false;
                gameObject.SetActive(true);

                LeanTween.alpha(rectTransform, 1f, popImage.Duration).setEase(LeanTweenType.easeInQuart).setOnComplete(popImage.Complete);
            });
        }

        /// <summary>
        /// 出現アニメーションを途中で打ち切る
        /// </summary>
        public void CancelAppearanceAnimation()
        {
            // Stops the fade on this rect and snaps the portrait fully opaque.
            LeanTween.cancel(rectTransform);
            color = new Color(1f, 1f, 1f, 1f);
        }

        /// <summary>
        /// 立ち絵のテクスチャを変更する
        /// </summary>
        /// <param name="duration">切り替わり時間</param>
        /// <param name="name">差し替え後の画像名</param>
        /// <param name="fadeChild">アニメーション用の子Image</param>
        /// <param name="onComplete">コンプリート時の処理</param>
        public void Change(float duration, string name, Image fadeChild, System.Action onComplete)
        {
            SkitLoader.LoadCharacterAsync(name).Subscribe(sprite =>
            {
                if (!sprite) Debug.LogWarning($"指定された画像が見つかりませんでした。\nファイル名：{name}");
                // A fade still running from an earlier Change is cancelled, so the new sprite
                // restarts from transparent.
                if (LeanTween.isTweening(fadeChild.rectTransform)) LeanTween.cancel(fadeChild.rectTransform);

                fadeChild.sprite = sprite;
                fadeChild.SetNativeSize();
                fadeChild.preserveAspect = true;
                fadeChild.color = new Color(1f, 1f, 1f, 0f);
                fadeChild.gameObject.SetActive(true);

                LeanTween.alpha(fadeChild.rectTransform, 1f, duration).setEase(LeanTweenType.easeInQuart).setOnComplete(() =>
                {
                    // Once the child fully covers the portrait, the portrait takes the same sprite
                    // and native size and the child is hidden, so the switch cannot be seen.
                    this.sprite = fadeChild.sprite;
                    SetNativeSize();
                    fadeChild.gameObject.SetActive(false);
                    onComplete?.Invoke();
                });
            });
        }
    }
}

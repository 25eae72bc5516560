/*
 * A skit background is stretched over its parent, filled with a sprite loaded asynchronously and
 * faded in. On the first Set, it is also placed inside a newly created full-size black backdrop
 * that fades in alongside it. The backdrop's lifetime is tied to this sprite through OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Galvezo.Asset;
using Galvezo.Skit.Component;

namespace Galvezo.UI.Skit
{
    /// <summary>
    /// スキット内での背景を管理するクラス
    /// </summary>
    public class SceneSprite : AbstractSprite
    {
        GameObject backGround;

        /// <summary>
        /// 引数に応じた背景を表示する
        /// </summary>
        /// <param name="popScene">背景画像IDが含まれている構造体</param>
        public void Set(PopScene popScene)
        {
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.anchoredPosition = Vector2.zero;
            rectTransform.sizeDelta = Vector2.zero;
            // Anchors of 0 to 1 with a zero sizeDelta make the rect match its parent exactly.
            rectTransform.SetAsLastSibling();

            // AddTo(gameObject) drops the load if this object is destroyed first, so the callback
            // never runs on a destroyed sprite.
            SkitLoader.LoadSceneAsync(popScene.Name).Subscribe(sprite =>
            {
                if (!sprite) Debug.LogWarning($"指定された画像が見つかりませんでした。\nファイル名：{name}");

                GenerateBackGround(popScene);

                this.sprite = sprite;
                preserveAspect = true;
                color = new Color(1f, 1f, 1f, 0f);
                raycastTarget = false;
                gameObject.SetActive(true);

                LeanTween.alpha(rectTransform, 1f, popScene.Duration).setEase(LeanTweenType.easeInQuart).setOnComplete(popScene.Complete);
            }).AddTo(gameObject);
        }

        void GenerateBackGround(PopScene popScene)
        {
            // The backdrop is created only once, and later Set calls reuse it.
            if (backGround != null) return;

            backGround = new GameObject(transform.name + "BackGround");
            backGround.transform.SetParent(transform.parent, false);

            var rtrns = backGround.AddComponent<RectTransform>();
            rtrns.anchorMin = Vector2.zero;
            rtrns.anchorMax = Vector2.one;
            rtrns.anchoredPosition = Vector2.zero;
            rtrns.sizeDelta = Vector2.zero;
            rtrns.SetAsLastSibling();

            // Reparenting under the backdrop keeps the scene image drawn in front of the black
            // layer.
            transform.SetParent(backGround.transform);

            var img = backGround.AddComponent<Image>();
            img.preserveAspect = true;
            img.color = new Color(0f, 0f, 0f, 0f);
            img.raycastTarget = false;
            gameObject.SetActive(true);

            // On the first Set, both this fade and the sprite fade call popScene.Complete.
            LeanTween.alpha(rtrns, 1f, popScene.Duration).setEase(LeanTweenType.easeInQuart).setOnComplete(popScene.Complete);
        }

        protected override void OnDestroy()
        {
            if (backGround != null) Destroy(backGround);
        }

        /// <summary>
        /// 出現アニメーションを途中で打ち切る
        /// </summary>
        public void CancelAppearanceAnimation()
        {
            LeanTween.cancel(rectTransform);
            // Only this rect's fade is stopped, and the backdrop's fade keeps running.
            color = new Color(1f, 1f, 1f, 1f);
        }
    }
}

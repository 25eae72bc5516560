/*
 * Crossfades an icon between sprites delivered by an observable. A second image takes a snapshot
 * of the current sprite and layout and fades out over the main image, which already shows the new
 * sprite. The long SetSpriteObservable overload stores position, scale, fade time and native-size
 * settings that every later crossfade applies. The short overload only subscribes and keeps the
 * stored settings, which default to zero position, unit scale and 0.3 s.
 */
using SolteRex;
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Galvezo.UI
{
    public class CrossfadeIconImage : MonoBehaviour
    {
        [SerializeField] private Image image;
        [SerializeField] private Image tempImage;

        private Vector2 position = Vector2.zero;
        private Vector2 scale = Vector2.one;
        private float fadeTime = 0.3f;
        private bool setNativeSize;
        private IconID currentIconId;
        private IDisposable subscription;

        public void SetSpriteObservable(IconID iconId, Vector2 position, Vector2 scale, float fadeTime, bool setNativeSize, IObservable<Sprite> observable)
        {
            this.position = position;
            this.scale = scale;
            this.fadeTime = fadeTime;
            this.setNativeSize = setNativeSize;
            SetSpriteObservable(iconId, observable);
        }

        public void SetSpriteObservable(IconID iconId, IObservable<Sprite> observable)
        {
            if (iconId == null || string.IsNullOrEmpty(iconId.Value))
            {
                observable = null;
                return;
            }
            // Uses IconID's == operator; a repeated request for the current id keeps the existing
            // subscription and ignores the new observable.
            if (currentIconId == iconId)
            {
                observable = null;
                return;
            }

            currentIconId = iconId;
            // Disposing the old subscription keeps a late sprite from an earlier id from
            // crossfading over the new one; AddTo also ends the subscription when the GameObject
            // is destroyed.
            subscription?.Dispose();
            subscription = observable.Subscribe(Crossfade).AddTo(gameObject);
        }

        private void Crossfade(Sprite sprite)
        {
            tempImage.sprite = image.sprite;
            tempImage.color = Color.white;
            tempImage.rectTransform.anchoredPosition = image.rectTransform.anchoredPosition;
            tempImage.rectTransform.localScale = image.rectTransform.localScale;
            tempImage.rectTransform.sizeDelta = image.rectTransform.sizeDelta;
            tempImage.enabled = true;

            // Stops a fade still running from a previous crossfade, so it cannot keep lowering the
            // alpha of the freshly reset overlay.
            if(LeanTween.isTweening(tempImage.rectTransform))
                LeanTween.cancel(tempImage.rectTransform);
            
            image.rectTransform.anchoredPosition = position;
            image.rectTransform.localScale = scale;
            image.sprite = sprite;
            if(setNativeSize)
                image.SetNativeSize();

            LeanTween.alpha(tempImage.rectTransform, 0.0f, fadeTime).setOnComplete(() => {tempImage.enabled = false;});
        }
    }
}

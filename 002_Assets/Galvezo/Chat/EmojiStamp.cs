/*
 * Base class for an emoji shown on an Image that stays up for a set time and then fades out frame
 * by frame. A subclass shows the sprite and then calls CreateFadeOutObservable. That subscription
 * waits displayRemainTime seconds, then calls UpdateFadeOut every frame. UpdateFadeOut counts
 * fadeOutRemainTime down and passes it to the subclass's OnUpdateFadeOut, until the image alpha
 * reaches 0.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

namespace Galvezo.Chat
{
    [RequireComponent(typeof(Image))]
    public abstract class EmojiStamp : MonoBehaviour
    {
        protected Image image;
        /// <summary>
        /// Seconds the stamp stays fully shown before fading; read when CreateFadeOutObservable is
        /// called.
        /// </summary>
        protected float displayRemainTime = 0.8f;
        protected float fadeOutRemainTime;
        protected const float fadeOutDurationTime = 0.5f;

        public abstract void DisplayEmojiStamp(Sprite sprite);

        protected abstract void OnUpdateFadeOut(float remainTime);

        void Awake()
        {
            // RequireComponent guarantees the Image exists; subclasses rely on it being set here
            // before any display call.
            image = GetComponent<Image>();
        }

        public void SetSprite(Sprite sprite)
        {
            image.sprite = sprite;
            image.color = Color.white;
            image.SetNativeSize();
        }

        public void SetRemainTime(float time)
        {
            displayRemainTime = time;
        }

        public void SetDisplayRemainTime(float time)
        {
            displayRemainTime = time;
        }

        /// <summary>
        /// The caller owns the returned subscription and must dispose it to cancel the fade early.
        /// The subscription ends by itself once alpha is 0, which the subclass must eventually set.
        /// </summary>
        public IDisposable CreateFadeOutObservable()
        {
            // Reset on each call so a restarted fade always counts down from the full duration.
            fadeOutRemainTime = fadeOutDurationTime;     // init.

            return this.UpdateAsObservable()
                .SkipUntil(Observable.Timer(TimeSpan.FromSeconds(displayRemainTime)))
                .TakeWhile(_ => image.color.a > 0)
                .Subscribe(_ => { UpdateFadeOut(); });
        }

        void UpdateFadeOut()
        {
            fadeOutRemainTime -= Time.deltaTime;
            OnUpdateFadeOut(fadeOutRemainTime);
        }
    }
}

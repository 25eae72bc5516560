/*
 * A singleton that fades the screen by tweening the Range of one of two FadeImage layers with
 * LeanTween. The first Fader to wake becomes Instance, starts with the front layer fully covered,
 * and creates a hidden progress bar under the front image. The FadeOut overloads tween from 0 to 1
 * and set InFadeOutOrBlack. The FadeIn overloads clear that flag, update the bar, tween from 1 to
 * 0, and hide the bar once they finish. Every overload ends in the private Fade, which finds the
 * layer, finishes at once if the image is already at the target, and otherwise tweens from the
 * image's current range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Galvezo.Utility;
using SolteRex;

namespace Galvezo.UI
{
    public class Fader : MonoBehaviour
    {
        /// <summary>
        /// Default duration in seconds, used by the overloads that take no time argument.
        /// </summary>
        private static float fadeTime = 0.5f;

        [SerializeField]
        private FadeImage backCanvasImage = null;

        [SerializeField]
        private FadeImage frontCanvasImage = null;

        [SerializeField]
        private ProgressBar progressBarPrefab = null;
        private ProgressBar progressBarView = null;

        private Dictionary<Layer, FadeImage> fadeImage = new Dictionary<Layer, FadeImage>();

        // FadeIn開始前にFadeOut or Blackにかけられているか...
        public bool InFadeOutOrBlack { get; private set; }

        public static Fader Instance { get; private set; }

        private void Awake()
        {
            // A later Fader returns here without registering layers or creating a bar. Its own
            // Fade calls would find no image and only wait out the time.
            if (Instance != null)
            {
                // 初回のみ、Fader.Instanceを格納しているため遷移時は以下スキップ
                return;
            }

            Instance = this;

            // 最初の一回だけ真っ暗にしたいので、Fadeはしない
            frontCanvasImage.Range = 1.0f;

            fadeImage.Add(Layer.BackFront, backCanvasImage);
            fadeImage.Add(Layer.Front, frontCanvasImage);

            // The bar is parented to the front image, so it is only visible while that image is
            // active.
            if (frontCanvasImage != null)
            {
                progressBarView = Instantiate(progressBarPrefab, frontCanvasImage.transform);
                progressBarView.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The shared bar is activated, cleared and handed to the processor. If no bar was created,
        /// the processor is left untouched.
        /// </summary>
        public void SetProgressBarView(ProgressBarProcessor processor)
        {
            if (progressBarView != null)
            {
                progressBarView.gameObject.SetActive(true);
                progressBarView.ClearPeasentage();

                processor.progressBarView = progressBarView;
            }
        }

        private void Fade(float start, float end, float time, Layer layer, Color color, FadeMask mask, Action onComplete, bool useEstimatedTime)
        {
            // A null callback becomes a no-op, so the += below and the later invocations have a
            // delegate to work with.
            onComplete = onComplete ?? (() => {});

            // An end value of 0 means a fade-in. OnFadeInComplete is appended, so it runs after
            // the caller's callback and hides the progress bar.
            if (end == 0)
            {
                onComplete += OnFadeInComplete;
            }

            FadeImage image = fadeImage.ContainsKey(layer) ? fadeImage[layer] : null;

            // For an unregistered layer, a 0-to-0 tween lasting time only delays the callback, so
            // callers keep the same timing.
            if (image == null)
            {
                LeanTween.value(0, 0, time).
                    setOnComplete(onComplete).
                    setUseEstimatedTime(useEstimatedTime);
                return;
            }

            if (layer == Layer.BackFront)
            {
                // Moving the BackFront image to the first sibling draws it behind its siblings.
                image.transform.SetAsFirstSibling();
            }

            // If the image is already at the target, the callback, including OnFadeInComplete for
            // fade-ins, runs synchronously and color and mask are left as they are.
            if (image.Range == end)
            {
                onComplete();
                return;
            }

            // This always resumes from the image's current range. For example, a FadeIn while
            // Range is 0.4 tweens from 0.4 to 0 instead of jumping to 1.
            start = image.Range != start ? image.Range : start;
            image.color = color;
            // Fade-outs pass invert = true and fade-ins pass false. Because Range is still the
            // starting value here, a fade-out from 0 may also start the Spine animation.
            image.UpdateMaskTexture(mask, start < end);

            // The tween is tied to the image's GameObject, and each step goes through Range. The
            // object therefore deactivates itself when a fade-in reaches 0. With useEstimatedTime,
            // LeanTween runs the tween on real time instead of scaled time.
            LeanTween.value(image.gameObject, (float val) =>
            {
                image.Range = val;
            }, start, end, time).
                setOnComplete(onComplete).
                setUseEstimatedTime(useEstimatedTime);
        }

        public void FadeOut(Action onComplete = null, bool useEstimatedTime = false)
        {
            FadeOut(fadeTime, Layer.Front, Color.black, FadeMask.None, onComplete, useEstimatedTime);
        }

        public void FadeOut(float time, Action onComplete = null, bool useEstimatedTime = false)
        {
            FadeOut(time, Layer.Front, Color.black, FadeMask.None, onComplete, useEstimatedTime);
        }

        public void FadeOut(float time, FadeMask mask, Action onComplete = null, bool useEstimatedTime = false)
        {
            FadeOut(time, Layer.Front, Color.black, mask, onComplete, useEstimatedTime);
        }

        public void FadeOut(float time, Color color, FadeMask mask, Action onComplete = null, bool useEstimatedTime = false)
        {
            FadeOut(time, Layer.Front, color, mask, onComplete, useEstimatedTime);
        }

        public void FadeOut(float time, Layer layer, Color color, FadeMask mask, Action onComplete = null, bool useEstimatedTime = false)
        {
            // The flag is set before the tween starts, so it already reads true during the whole
            // fade-out.
            InFadeOutOrBlack = true;

            Fade(0f, 1f, time, layer, color, mask, onComplete, useEstimatedTime);
        }

        public void FadeIn(Action onComplete = null, bool useEstimatedTime = false)
        {
            FadeIn(fadeTime, Layer.Front, Color.black, FadeMask.None, onComplete, useEstimatedTime);
        }

        public void FadeIn(float time, Action onComplete = null, bool useEstimatedTime = false)
        {
            FadeIn(time, Layer.Front, Color.black, FadeMask.None, onComplete, useEstimatedTime);
        }

        public void FadeIn(float time, FadeMask mask, Action onComplete = null, bool useEstimatedTime = false)
        {
            FadeIn(time, Layer.Front, Color.black, mask, onComplete, useEstimatedTime);
        }

        public void FadeIn(float time, Color color, FadeMask mask, Action onComplete = null, bool useEstimatedTime = false)
        {
            FadeIn(time, Layer.Front, color, mask, onComplete, useEstimatedTime);
        }

        public void FadeIn(float time, Layer layer, Color color, FadeMask mask, Action onComplete = null, bool useEstimatedTime = false)
        {
            InFadeOutOrBlack = false;
            // The bar is updated before the fade-in starts and is hidden only once the fade-in
            // completes, through OnFadeInComplete.
            if (progressBarView != null)
            {
                progressBarView.ChangePeasentage(1);
            }

            Fade(1f, 0f, time, layer, color, mask, onComplete, useEstimatedTime);
        }

        public void OnFadeInComplete()
        {
            if (progressBarView != null)
            {
                progressBarView.gameObject.SetActive(false);
            }
        }
    }
}

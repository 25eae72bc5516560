/*
 * A text bubble that stays fully visible, then fades out and destroys itself. It is toggled by
 * SetEnabledForRendering.
 */
using Galvezo.Scene;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.Chat
{
    public class OverheadMessage : MonoBehaviour, IOverheadComponent
    {
        [SerializeField]
        private Text label;
        [SerializeField]
        private CanvasGroup canvasGroup;

        private const float fadeTime = 0.2f;

        public void Set(string message, float time)
        {
            label.text = message;

            // A tween from 1 to 1 works only as a delay: for time 3, the text holds for 2.8
            // seconds, then the canvas group fades over 0.2 seconds and the object is destroyed.
            LeanTween.value(gameObject, 1.0f, 1.0f, time - fadeTime).setOnComplete(() =>
            {
                LeanTween.value(gameObject, val => canvasGroup.alpha = val, 1.0f, 0.0f, fadeTime)
                    .setOnComplete(() => Destroy(gameObject));
            });
        }

        public void SetEnabledForRendering(bool enabled)
        {
            gameObject.SetActive(enabled);
        }
    }
}

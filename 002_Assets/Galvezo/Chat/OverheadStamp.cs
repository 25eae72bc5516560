/*
 * An icon stamp that is held on screen, then faded to transparent and destroyed, with the same
 * timing as the text bubble.
 */
using Galvezo.UI;
using Galvezo.Scene;
using SolteRex;
using UnityEngine;

namespace Galvezo.Chat
{
    public class OverheadStamp : MonoBehaviour, IOverheadComponent
    {
        [SerializeField]
        private IconImage image;

        private const float fadeTime = 0.2f;

        public void Set(IconType type, IconID iconId, float time)
        {
            image.Set(type, iconId, true, false);

            // Empty 1-to-1 tween used as a delay of time minus fadeTime before the 0.2-second
            // color fade.
            LeanTween.value(gameObject, 1.0f, 1.0f, time - fadeTime).setOnComplete(() =>
            {
                LeanTween.color(image.rectTransform, new Color(1, 1, 1, 0), fadeTime).setOnComplete(() => Destroy(gameObject));
            });
        }

        public void SetEnabledForRendering(bool enabled)
        {
            gameObject.SetActive(enabled);
        }
    }
}

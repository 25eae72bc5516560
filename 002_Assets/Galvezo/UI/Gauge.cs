/*
 * Shows a value against a maximum using a front bar and an optional trailing back bar, both as
 * Image fill amounts in 0..1. An optional effect slides along the front bar's edge when the value
 * drops. SetFixedProperty sets the maximum and redraws the stored value at once; SetCurrentValue
 * tweens both bars over 0.25 s, while SetCurrentValueImmidiate jumps straight to the value. A
 * maximum of 0 always gives an empty fill.
 */
using UnityEngine;
using UnityEngine.UI;
using Galvezo.Utility;

namespace Galvezo.UI
{
    public class Gauge : MonoBehaviour
    {
        [SerializeField] private Image frontBar;
        [SerializeField] private Image backBar;
        [SerializeField] private SpineUIController reduceEffect;

        public float MaxValue { get; private set; }

        public float CurrentValue { get; private set; }
        
        public void SetFixedProperty(float maxValue)
        {
            MaxValue = maxValue;
            var value = maxValue == 0 ? 0 : CurrentValue / maxValue;
            frontBar.fillAmount = value;
            if (backBar != null)
            {
                backBar.fillAmount = value;
            }
        }

        public void SetCurrentValue(float current)
        {
            var value = MaxValue == 0 ? 0 : current / MaxValue;
            // On a drop, the front bar eases out and falls fast while the back bar eases in and
            // lags, so the lost part stays visible for a moment. On a rise or an equal value the
            // roles swap and the back bar leads.
            if (current < CurrentValue)
            {
                StartTween(backBar, value, 0.25f, LeanTweenType.easeInQuint);
                StartTween(frontBar, value, 0.25f, LeanTweenType.easeOutCubic);
                if (reduceEffect != null)
                {
                    reduceEffect.Play(null);
                    StartTweenEffect(frontBar, value, 0.25f, LeanTweenType.easeOutCubic);
                }
            }
            else
            {
                StartTween(backBar, value, 0.25f, LeanTweenType.easeOutCubic);
                StartTween(frontBar, value, 0.25f, LeanTweenType.easeInQuint);
            }
            CurrentValue = current;
        }

        public void SetCurrentValueImmidiate(float current)
        {
            CurrentValue = current;
            var value = MaxValue == 0 ? 0 : current / MaxValue;
            frontBar.fillAmount = value;
            if (backBar != null)
            {
                backBar.fillAmount = value;
            }
        }

        private void StartTween(Image image, float value, float time, LeanTweenType type)
        {
            if (image == null)
            {
                return;
            }
            if(LeanTween.isTweening(image.gameObject))
                LeanTween.cancel(image.gameObject);

            // Tweening from the bar's present fill lets an interrupted tween carry on from where
            // it stopped instead of jumping.
            LeanTween.value(image.gameObject, (float val) => 
            {
                image.fillAmount = val;
            }, image.fillAmount, value, time).setEase(type);
        }

        private void StartTweenEffect(Image bar, float value, float time, LeanTweenType type)
        {
            var tr = bar.rectTransform;
            // Maps the fill edge to x coordinates centered on the bar: width 200 with fill 0.8
            // gives 60, and fill 0.5 gives 0.
            var from = tr.sizeDelta.x * bar.fillAmount - tr.sizeDelta.x / 2.0f;
            var to = tr.sizeDelta.x * value - tr.sizeDelta.x / 2.0f;
            reduceEffect.transform.localPosition = new Vector3(from, tr.localPosition.y, tr.localPosition.z);

            if(LeanTween.isTweening(reduceEffect.gameObject))
                LeanTween.cancel(reduceEffect.gameObject);

            LeanTween.value(reduceEffect.gameObject, (float val) => 
            {
                reduceEffect.transform.localPosition = new Vector3(val, tr.localPosition.y, tr.localPosition.z);
            }, from, to, time).setEase(type);
        }
    }
}

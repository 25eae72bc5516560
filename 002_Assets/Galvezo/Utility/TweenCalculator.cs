/*
 * Evaluates a LeanTween easing curve at a single point without running a tween. The switch picks
 * the LeanTween static ease function that matches the given type and returns its result for start,
 * end and the progress value.
 */
using UnityEngine;

namespace Galvezo.Utility
{
    /// <summary>
    /// 由LeanTween计算出给定曲线的一个点数值（只用到了曲线上的y坐标值）
    /// </summary>
    public class TweenCalculator
    {
        /// <summary>
        /// value is the progress along the curve, normally from 0 to 1. For easeInQuad, start 0,
        /// end 10 and value 0.5 give 2.5.
        /// </summary>
        public static float CalculateTweenValue(LeanTweenType tweenType, float start, float end, float value)
        {
            switch (tweenType)
            {
                case LeanTweenType.easeInBack:
                    // The Back cases pass a fourth argument of 1.0 to LeanTween, the same number
                    // in the in, in-out and out variants.
                    return LeanTween.easeInBack(start, end, value, 1.0f);

                case LeanTweenType.easeInBounce:
                    // Bounce and the remaining curves without extra arguments take only start, end
                    // and value.
                    return LeanTween.easeInBounce(start, end, value);

                case LeanTweenType.easeInCirc:
                    return LeanTween.easeInCirc(start, end, value);

                case LeanTweenType.easeInCubic:
                    return LeanTween.easeInCubic(start, end, value);

                case LeanTweenType.easeInElastic:
                    // The Elastic cases pass 1.0 and 0.3 as extra arguments; multiplying value by
                    // 1.0 leaves it unchanged.
                    return LeanTween.easeInElastic(start, end, value * 1.0f, 1.0f, 0.3f);

                case LeanTweenType.easeInExpo:
                    return LeanTween.easeInExpo(start, end, value);

                case LeanTweenType.easeInOutBack:
                    return LeanTween.easeInOutBack(start, end, value, 1.0f);

                case LeanTweenType.easeInOutBounce:
                    return LeanTween.easeInOutBounce(start, end, value);

                case LeanTweenType.easeInOutCirc:
                    return LeanTween.easeInOutCirc(start, end, value);

                case LeanTweenType.easeInOutCubic:
                    return LeanTween.easeInOutCubic(start, end, value);

                case LeanTweenType.easeInOutElastic:
                    return LeanTween.easeInOutElastic(start, end, value * 1.0f, 1.0f, 0.3f);

                case LeanTweenType.easeInOutExpo:
                    return LeanTween.easeInOutExpo(start, end, value);

                case LeanTweenType.easeInOutQuad:
                    return LeanTween.easeInOutQuad(start, end, value);

                case LeanTweenType.easeInOutQuart:
                    return LeanTween.easeInOutQuart(start, end, value);

                case LeanTweenType.easeInOutQuint:
                    return LeanTween.easeInOutQuint(start, end, value);

                case LeanTweenType.easeInOutSine:
                    return LeanTween.easeInOutSine(start, end, value);

                case LeanTweenType.easeInQuad:
                    return LeanTween.easeInQuad(start, end, value);

                case LeanTweenType.easeInQuart:
                    return LeanTween.easeInQuart(start, end, value);

                case LeanTweenType.easeInQuint:
                    return LeanTween.easeInQuint(start, end, value);

                case LeanTweenType.easeInSine:
                    return LeanTween.easeInSine(start, end, value);

                case LeanTweenType.easeOutBack:
                    return LeanTween.easeOutBack(start, end, value, 1.0f);

                case LeanTweenType.easeOutBounce:
                    return LeanTween.easeOutBounce(start, end, value);

                case LeanTweenType.easeOutCirc:
                    return LeanTween.easeOutCirc(start, end, value);

                case LeanTweenType.easeOutCubic:
                    return LeanTween.easeOutCubic(start, end, value);

                case LeanTweenType.easeOutElastic:
                    return LeanTween.easeOutElastic(start, end, value * 1.0f, 1.0f, 0.3f);

                case LeanTweenType.easeOutExpo:
                    return LeanTween.easeOutExpo(start, end, value);

                case LeanTweenType.easeOutQuad:
                    return LeanTween.easeOutQuad(start, end, value);

                case LeanTweenType.easeOutQuart:
                    return LeanTween.easeOutQuart(start, end, value);

                case LeanTweenType.easeOutQuint:
                    return LeanTween.easeOutQuint(start, end, value);

                case LeanTweenType.easeOutSine:
                    return LeanTween.easeOutSine(start, end, value);

                default:
                    // Types without a case, such as linear, return value unchanged and ignore
                    // start and end, so start 0, end 10 and value 0.5 give 0.5, not 5.
                    return value;
            }
        }
    }
}

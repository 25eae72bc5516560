/*
 * Fade commands built from a parameter list, where parameter 0 is a colour string kept as
 * HtmlString and parameter 1 is the duration. The abstract base parses these two values. Each of
 * the four subclasses fixes whether the fade covers the upper area or the whole screen and picks
 * its mask name. Each also reports its direction through GetStartEnd. Validate accepts two or
 * three parameters and rejects only a wrong count or an unparsable duration.
 */
using System.Collections.Generic;
using Galvezo.Utility.Extension;
using UnityEngine;

namespace Galvezo.Skit.Component
{
    public abstract class FadeEffect : AbstractCommand
    {
        public enum FadeType
        {
            UpperArea = 0,
            ScreenAll = 1
        }
        
        public FadeType Type { get; protected set; }
        public string HtmlString { get; private set; }
        public float Duration { get; private set; }
        public string FadeMask { get; protected set; }

        /// <summary>
        /// Start and end values of the fade: (0, 1) for FadeIn and FadeInScreen, (1, 0) for FadeOut
        /// and FadeOutScreen.
        /// </summary>
        public abstract KeyValuePair<float, float> GetStartEnd();

        public FadeEffect(List<string> parameters)
        {
            HtmlString = parameters[0];

            // A failed parse leaves 0, so an unvalidated list gives a duration of zero.
            var duration = 0f;
            float.TryParse(parameters[1], out duration);
            Duration = duration;
        }

        public static bool Validate(List<string> parameters)
        {
            if (parameters.Count != 2 && parameters.Count != 3)
            {
                Debug.LogErrorFormat("パラメータの数が一致しないよ！ expected: Max2, actual: {0}", parameters.Count);
                return false;
            }

            float val = 0f;
            if (!float.TryParse(parameters[1], out val))
            {
                Debug.LogErrorFormat("フェード時間の指定がおかしいよ！: {0}", parameters[1]);
                return false;
            }

            // A missing or non-colour string only logs a warning, so validation still passes with
            // it.
            if (string.IsNullOrEmpty(parameters[0]) || !parameters[0].IsColor())
                Debug.LogWarningFormat("色の指定がおかしいよ: {0}", parameters[0]);

            return true;
        }
    }

    /// <summary>
    /// 半分が対象カラーで描画される状態から薄くしていく
    /// </summary>
    public class FadeIn : FadeEffect
    {
        public FadeIn(List<string> parameters) : base(parameters)
        {
            Type = FadeType.UpperArea;
            // Upper-area fades always use the Horizontal mask and ignore any third parameter.
            FadeMask = "Horizontal";
        }

        public override KeyValuePair<float, float> GetStartEnd()
        {
            return new KeyValuePair<float, float>(0f, 1f);
        }
    }

    /// <summary>
    /// 半分が対象カラーで薄い状態から描画されるようにしていく
    /// </summary>
    public class FadeOut : FadeEffect
    {
        public FadeOut(List<string> parameters) : base(parameters)
        {
            Type = FadeType.UpperArea;
            FadeMask = "Horizontal";
        }

        public override KeyValuePair<float, float> GetStartEnd()
        {
            return new KeyValuePair<float, float>(1f, 0f);
        }
    }

    /// <summary>
    /// 全体が対象カラーで薄い状態から描画されるようにしていく
    /// </summary>
    public class FadeInScreen : FadeEffect
    {
        public FadeInScreen(List<string> parameters) : base(parameters)
        {
            Type = FadeType.ScreenAll;
            // The optional third parameter names the mask; without it FadeMask is an empty string.
            FadeMask = parameters.Count > 2 ? parameters[2] : string.Empty;
        }

        public override KeyValuePair<float, float> GetStartEnd()
        {
            return new KeyValuePair<float, float>(0f, 1f);
        }
    }

    /// <summary>
    /// 全体が対象カラーで描画される状態から薄くしていく
    /// </summary>
    public class FadeOutScreen : FadeEffect
    {
        public FadeOutScreen(List<string> parameters) : base(parameters)
        {
            Type = FadeType.ScreenAll;
            FadeMask = parameters.Count > 2 ? parameters[2] : string.Empty;
        }

        public override KeyValuePair<float, float> GetStartEnd()
        {
            return new KeyValuePair<float, float>(1f, 0f);
        }
    }
}

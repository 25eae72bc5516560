/*
 * String extensions over ColorUtility.TryParseHtmlString. IsColor reports whether parsing
 * succeeds, ToColor returns the parsed value without saying whether it failed, and
 * ToColorOrDefault returns a fallback on failure.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.Utility.Extension
{
    public static class ColorExtensions
    {
        /// <summary>
        /// 文字列がColorに変換しうる文字列か判定します。
        /// 現時点ではRGB形式(#フォーマット、ColorUtility.HtmlStringToColorで読み取れるフォーマット)のみ対応しています。
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        public static bool IsColor( this string html )
        {
            Color color;
            return ColorUtility.TryParseHtmlString( html, out color );
        }

        /// <summary>
        /// 現時点ではRGB形式(#フォーマット、ColorUtility.HtmlStringToColorで読み取れるフォーマット)のみ対応しています。
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        public static Color ToColor( this string html )
        {
            Color result;
            // The parse result is ignored, so a failed parse returns whatever the out value holds.
            // Check with IsColor first when failure matters.
            ColorUtility.TryParseHtmlString( html, out result );
            return result;
        }

        /// <summary>
        /// Stringからのキャストが可能かチェックし、可能であれば変換を行う。
        /// 変換不可能な場合はオプショナル引数で指定した値（もしくはブラック）を返す。
        /// </summary>
        /// <param name="html"></param>
        /// <param name="defaultValue">変換に失敗した場合に返却する値。指定なしの場合はブラック。</param>
        /// <returns></returns>
        public static Color ToColorOrDefault( this string html, Color defaultValue = new Color() )
        {
            Color color;
            // The default new Color() has all four components at 0, so it is black with zero
            // alpha.
            return ColorUtility.TryParseHtmlString( html, out color ) ? color : defaultValue;
        }

    }

}

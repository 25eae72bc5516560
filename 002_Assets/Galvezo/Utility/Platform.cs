/*
 * Maps Unity's Application.platform to a short OS label string.
 */
using UnityEngine;

namespace Galvezo.Utility
{
    /// <summary>
    /// プラットフォーム依存固有の定数値を管理するクラス
    /// </summary>
    public static class Platform
    {
        /// <summary>
        /// 現在実行中のOSの種別を取得する
        /// </summary>
        /// <returns>OSの種別（Android OS / iOS以外の場合はOther）</returns>
        public static string OSType()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return "Android";

                case RuntimePlatform.IPhonePlayer:
                    return "iOS";

                // Every other platform, including the Unity editor on any host, yields Other.
                default:
                    return "Other";
            }
        }
    }
}

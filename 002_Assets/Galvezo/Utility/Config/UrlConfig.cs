/*
 * ScriptableObject asset holding an array of per-platform UrlSetting entries.
 */
using UnityEngine;

namespace Galvezo.Utility.Config
{
    public class UrlConfig : ScriptableObject
    {
        /// <summary>
        /// プラットフォーム毎のURL設定
        /// </summary>
        public UrlSetting[] urlSettings;
    }
}

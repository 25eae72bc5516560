/*
 * Maps URL types to addresses read from the UrlConfig resource; Load must run before GetUrl.
 */
using System;
using System.Collections.Generic;
using Galvezo.Utility.Config;
using UnityEngine;

namespace Galvezo.UI.WebView
{
    public static class WebViewUrlHolder
    {
        static Dictionary<UrlType, string> urlContainer = new Dictionary<UrlType, string>();

        public static void Load()
        {
            UrlConfig config = Resources.Load<UrlConfig>("UrlConfig");

            foreach (UrlSetting urlSetting in config.urlSettings)
            {
                // A later setting with the same type overwrites an earlier one, and calling Load
                // again merges entries without removing any.
                urlContainer[urlSetting.type] = urlSetting.url;
            }
        }

        public static string GetUrl(UrlType type)
        {
            // An unknown type, or any type requested before Load, throws NotSupportedException.
            if (!urlContainer.ContainsKey(type))
            {
                throw new NotSupportedException();
            }

            return urlContainer[type];
        }
    }
}

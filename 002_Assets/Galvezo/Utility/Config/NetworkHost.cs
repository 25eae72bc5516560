/*
 * Static holder for the API, cache, asset bundle and NTP endpoints the client connects to. One
 * SetAddress overload builds URLs from a NetworkHostData host/port record; the other takes
 * ready-made strings. Both normalize trailing slashes so ApiUri never ends with "/" while the
 * cache and asset bundle URIs always do. Both finish by passing CacheServerUri to the locator's
 * SettingLoader, so that loader's base URI follows the latest call.
 */
using Galvezo.Utility;
using UnityEngine;

namespace Galvezo.Utility.Config
{
    public class NetworkHost
    {
        /// <summary>
        /// API URI.
        /// </summary>
        public static string ApiUri { get; private set; }

        /// <summary>
        /// キャッシュ
        /// </summary>
        public static string CacheServerUri { get; private set; }

        /// <summary>
        /// AssetBundle URI.
        /// </summary>
        public static string AssetBundleServerUri { get; private set; }

        /// <summary>
        /// NTPサーバーのホストアドレス
        /// </summary>
        public static string NtpServerHost { get; private set; }

        /// <summary>
        /// NTPサーバーのポート番号 (0 = default)
        /// </summary>
        public static int NtpServerPort { get; private set; }

        /// <summary>
        /// 接続先のサーバー設定を登録する
        /// </summary>
        public static void SetAddress(NetworkHostData data)
        {
            // API Server.
            ApiUri = CreateUrl(ApiUri, data.ApiServerHost, data.ApiServerPort);
            // Strips every trailing slash that CreateUrl added, so API paths can be appended with
            // a leading "/".
            ApiUri = ApiUri.EndsWith("/") ? ApiUri.TrimEnd('/') : ApiUri;

            // CacheServer.
            CacheServerUri = CreateUrl(CacheServerUri, data.CacheServerHost, data.CacheServerPort);

            // AssetBundle Server.
            AssetBundleServerUri = CreateUrl(AssetBundleServerUri, data.AssetBundleServerHost, data.AssetBundleServerPort);
            
            // NTP Server.
            if (string.IsNullOrEmpty(NtpServerHost) == true)
            {
                // The NTP host falls back to the API host only when none was set by an earlier
                // call.
                NtpServerHost = data.ApiServerHost;
            }

            if (NtpServerPort == 0)
            {
                // A port of 0 means unset and is replaced by 30123; a nonzero port from earlier is
                // kept.
                NtpServerPort = 30123;
            }

            Singleton<Locator>.Instance.SettingLoader.SetBaseUri(CacheServerUri);
        }

        // プロトコル付きのURLを生成する
        private static string CreateUrl(string origin, string ip, uint port)
        {
            // The scheme stays https only when the previous URI already began with "https"; on a
            // first call the URI is null, so the result is http.
            if (string.IsNullOrEmpty(origin) == false && origin.StartsWith("https") == true)
            {
                return CreateUrlInternal("https", ip, port);
            }

            return CreateUrlInternal("http", ip, port);
        }

        // URLを生成する
        private static string CreateUrlInternal(string protocol, string ip, uint port)
        {
            if (port == 80)
            {
                return $"{protocol}://{ip}/";
            }

            return $"{protocol}://{ip}:{port.ToString()}/";
        }

        /// <summary>
        /// ServerSelectが無効の場合に、yml上の設定値を注入する
        /// </summary>
        public static void SetAddress(string api, string cacheServer, string assetBundle, string ntpServerHost, int ntpServerPort)
        {
            // APIアドレス.
            ApiUri = api.EndsWith("/") ? api.TrimEnd('/') : api;

            // キャッシュサーバーアドレス.
            CacheServerUri = cacheServer.EndsWith("/") ? cacheServer : cacheServer + "/";

            // アセットバンドルアドレス.
            AssetBundleServerUri = assetBundle.EndsWith("/") ? assetBundle : assetBundle + "/";

            // NTPサーバーアドレス.
            NtpServerHost = ntpServerHost;
            // Host and port are stored as given, with no fallback, so a 0 port stays 0 here.
            NtpServerPort = ntpServerPort;

            // Done last so the loader receives the cache URI after its trailing slash is ensured.
            Singleton<Locator>.Instance.SettingLoader.SetBaseUri(CacheServerUri);
        }
    }
}

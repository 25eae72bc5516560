/*
 * Serializable record of a display name plus host and port for the cache, asset bundle and API
 * servers. Each field carries a SettingFieldLabel with its display text; ports are unsigned.
 */
using System;

namespace Galvezo.Utility.Config
{
    [Serializable]
    public class NetworkHostData
    {
        [SettingFieldLabel("表示ラベル名")]
        public string name;
        [SettingFieldLabel("CacheServer Host")]
        public string CacheServerHost;
        [SettingFieldLabel("CacheServer Port")]
        public uint CacheServerPort;
        [SettingFieldLabel("AssetBundle Server Host")]
        public string AssetBundleServerHost;
        [SettingFieldLabel("AssetBundle Server Port")]
        public uint AssetBundleServerPort;
        [SettingFieldLabel("API Server Host")]
        public string ApiServerHost;
        [SettingFieldLabel("API Server Port")]
        public uint ApiServerPort;
    }
}

// Stand-in for the game's servers: starts and stops the API, cache, asset-bundle, NTP, QuateMex Link, lobby and action stand-ins on the host and ports of Data/servers.json.
using System;
using System.IO;
using Newtonsoft.Json;

namespace Galvezo.Server
{
    public static class StandIns
    {
        static readonly object s_Lock = new object();
        static string s_DataPath;
        static ServerSettings s_Settings;
        static HttpServer s_Api;
        static HttpServer s_Cache;
        static HttpServer s_Assets;
        static NtpServer s_Ntp;
        static HttpServer s_Link;
        static FrameServer s_Lobby;
        static FrameServer s_Action;

        /// <summary>The Data folder: by default the nearest "stubs/Server/Data" above the program or the current directory.</summary>
        public static string DataPath
        {
            get
            {
                lock (s_Lock)
                {
                    if (s_DataPath == null) s_DataPath = Search(AppContext.BaseDirectory) ?? Search(Directory.GetCurrentDirectory());
                    if (s_DataPath == null) throw new DirectoryNotFoundException("stubs/Server/Data not found above " + AppContext.BaseDirectory);
                    return s_DataPath;
                }
            }
            set { lock (s_Lock) { s_DataPath = value; s_Settings = null; } }
        }

        public static ServerSettings Settings
        {
            get
            {
                lock (s_Lock)
                {
                    if (s_Settings == null)
                        s_Settings = JsonConvert.DeserializeObject<ServerSettings>(File.ReadAllText(Path.Combine(DataPath, "servers.json")));
                    return s_Settings;
                }
            }
        }

        public static bool IsRunning { get { lock (s_Lock) { return s_Api != null; } } }

        /// <summary>Starts every stand-in; does nothing when they already run.</summary>
        public static void Start()
        {
            lock (s_Lock)
            {
                if (s_Api != null) return;
                var settings = Settings;
                try
                {
                    s_Api = ApiServer.Start(settings);
                    s_Cache = CacheServer.Start(settings);
                    s_Assets = AssetBundleServer.Start(settings);
                    s_Ntp = new NtpServer(settings.Host, settings.Ntp);
                    s_Link = LinkServer.Start(settings);
                    s_Lobby = LobbyServer.Start(settings);
                    s_Action = ActionServer.Start(settings);
                }
                catch
                {
                    StopAll();
                    throw;
                }
            }
        }

        public static void Stop()
        {
            lock (s_Lock) StopAll();
        }

        static void StopAll()
        {
            if (s_Api != null) s_Api.Stop();
            if (s_Cache != null) s_Cache.Stop();
            if (s_Assets != null) s_Assets.Stop();
            if (s_Ntp != null) s_Ntp.Stop();
            if (s_Link != null) s_Link.Stop();
            if (s_Lobby != null) s_Lobby.Stop();
            if (s_Action != null) s_Action.Stop();
            s_Api = s_Cache = s_Assets = s_Link = null;
            s_Ntp = null;
            s_Lobby = s_Action = null;
        }

        static string Search(string start)
        {
            for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                var candidate = Path.Combine(dir.FullName, "stubs", "Server", "Data");
                if (File.Exists(Path.Combine(candidate, "servers.json"))) return candidate;
            }
            return null;
        }
    }
}

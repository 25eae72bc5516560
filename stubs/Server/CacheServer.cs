// Stand-in for the game's cache server: GET /settings/<path> answers the master-data file Data/settings/<path> (a folder path ending in '/': the ids of its files), 404 when there is none.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace Galvezo.Server
{
    internal static class CacheServer
    {
        const string Prefix = "/settings/";

        internal static HttpServer Start(ServerSettings settings)
        {
            var root = Path.Combine(StandIns.DataPath, "settings");
            return new HttpServer("cache", settings.Host, settings.Cache, (request, body) => Handle(root, request));
        }

        static HttpReply Handle(string root, HttpListenerRequest request)
        {
            var path = Uri.UnescapeDataString(request.Url.AbsolutePath);
            if (!path.StartsWith(Prefix, StringComparison.Ordinal) || path.Contains("..")) return HttpReply.Error(404, "not found");
            var file = Path.Combine(root, path.Substring(Prefix.Length));
            if (path.EndsWith("/", StringComparison.Ordinal) && Directory.Exists(file)) return Ids(file, path.Substring(Prefix.Length));
            if (!File.Exists(file)) return HttpReply.Error(404, "no setting file " + path);
            return HttpReply.Ok(File.ReadAllBytes(file), "application/json; charset=utf-8");
        }

        // A holder's folder ("skill/", SettingLoader's load-all) -> the ids of its files as a JSON string array:
        // master_skills_<id>.json, master_enemies_<id>.json, master_enemy_ais_<id>.json (one name part per part of the folder name).
        static HttpReply Ids(string dir, string folder)
        {
            var parts = folder.TrimEnd('/').Split('_').Length;
            var ids = Directory.GetFiles(dir, "master_*.json").Select(Path.GetFileNameWithoutExtension)
                .Select(name => string.Join("_", name.Split('_').Skip(1 + parts))).Where(id => id.Length > 0).OrderBy(id => id, StringComparer.Ordinal);
            return HttpReply.Ok(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(ids.ToArray())), "application/json; charset=utf-8");
        }
    }
}

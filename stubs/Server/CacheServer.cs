// Stand-in for the game's cache server: GET /settings/<path> answers the master-data file Data/settings/<path>, 404 when there is none.
using System;
using System.IO;
using System.Net;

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
            if (!File.Exists(file)) return HttpReply.Error(404, "no setting file " + path);
            return HttpReply.Ok(File.ReadAllBytes(file), "application/json; charset=utf-8");
        }
    }
}

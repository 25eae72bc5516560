// Stand-in for the game's asset-bundle server: the manifest (plain JSON bundle) and every bundle (JSON bundle encrypted with the game's Crypt) from Data/assetbundles; the movie files (CPK) from Data/movies.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Galvezo.Asset;
using Newtonsoft.Json.Linq;

namespace Galvezo.Server
{
    internal static class AssetBundleServer
    {
        const string Prefix = "assetbundles/Production/";
        const string MoviePrefix = "assetbundles/Movie/";

        // Each file Data/assetbundles/<name>.json is the bundle <name> (lower case, '/' kept); its hash is the MD5 of the file.
        internal static HttpServer Start(ServerSettings settings)
        {
            var config = JObject.Parse(File.ReadAllText(Path.Combine(UnityEngine.Engine.ResourcesPath, "ApplicationConfig.json")));
            Crypt.SetKey((string)config["AssetsKey"], (string)config["AssetsVector"]);

            var root = Path.Combine(StandIns.DataPath, "assetbundles");
            var bundles = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
            var manifest = new JArray();
            var files = Directory.GetFiles(root, "*.json", SearchOption.AllDirectories);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (var file in files)
            {
                var relative = file.Substring(root.Length + 1).Replace(Path.DirectorySeparatorChar, '/');
                var name = relative.Substring(0, relative.Length - ".json".Length).ToLowerInvariant();
                var bytes = File.ReadAllBytes(file);
                bundles[name] = Crypt.Encrypt(bytes);
                manifest.Add(new JObject { { "name", name }, { "hash", Md5(bytes) }, { "dependencies", new JArray() } });
            }
            var manifestBytes = Encoding.UTF8.GetBytes(new JObject { { "manifest", manifest } }.ToString());

            return new HttpServer("assets", settings.Host, settings.Assets, (request, body) => Handle(request, manifestBytes, bundles));
        }

        // /assetbundles/Production//<Platform>/<Platform> is the manifest, /assetbundles/Production//<Platform>/<bundle name> a bundle,
        // /assetbundles/Movie/<name>.cpk a movie file.
        static HttpReply Handle(HttpListenerRequest request, byte[] manifest, Dictionary<string, byte[]> bundles)
        {
            var path = Uri.UnescapeDataString(request.Url.AbsolutePath);
            while (path.Contains("//")) path = path.Replace("//", "/");
            path = path.TrimStart('/');
            if (path.StartsWith(MoviePrefix, StringComparison.Ordinal))
            {
                var movie = Path.Combine(StandIns.DataPath, "movies", Path.GetFileName(path));
                return File.Exists(movie) ? HttpReply.Ok(File.ReadAllBytes(movie), "application/octet-stream") : HttpReply.Error(404, "no movie " + path);
            }
            if (!path.StartsWith(Prefix, StringComparison.Ordinal)) return HttpReply.Error(404, "not found");
            var rest = path.Substring(Prefix.Length);
            var slash = rest.IndexOf('/');
            if (slash < 0) return HttpReply.Error(404, "not found");
            var platform = rest.Substring(0, slash);
            var name = rest.Substring(slash + 1);
            if (name == platform) return HttpReply.Ok(manifest, "application/json");
            byte[] bundle;
            return bundles.TryGetValue(name, out bundle) ? HttpReply.Ok(bundle, "application/octet-stream") : HttpReply.Error(404, "no asset bundle " + name);
        }

        static string Md5(byte[] bytes)
        {
            using (var md5 = MD5.Create())
            {
                var sb = new StringBuilder();
                foreach (var b in md5.ComputeHash(bytes)) sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }
}

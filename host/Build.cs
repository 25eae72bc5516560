// The player build's part, done by the host before the start: the asset bundles shipped inside the app
// (StreamingAssets/<Platform>/ with their manifest, taken from the asset-bundle stand-in) and the list of them that
// the build puts in Resources ("EmbeddedAssetBundles", read by the Title scene, which installs them into the cache).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Galvezo.Host
{
    public static class Build
    {
        /// <summary>The bundles the app ships with: the common motions every character uses.</summary>
        public static readonly string[] EmbeddedPrefixes = { "animations/" };

        /// <summary>Copies the matching bundles and the manifest from the running asset-bundle stand-in into
        /// StreamingAssets/<Platform>/ and registers the "EmbeddedAssetBundles" list; returns the bundle names.</summary>
        public static string[] EmbedAssetBundles(params string[] prefixes)
        {
            var settings = Galvezo.Server.StandIns.Settings;
            var platform = Galvezo.Asset.AssetBundle.Platform.Folder;
            var source = settings.Url(settings.Assets) + "assetbundles/Production/" + platform + "/";
            var target = Path.Combine(Application.streamingAssetsPath, platform);
            using (var client = new HttpClient())
            {
                var manifest = client.GetByteArrayAsync(source + platform).Result;
                var names = ((JArray)JObject.Parse(Encoding.UTF8.GetString(manifest))["manifest"])
                    .Select(x => (string)x["name"])
                    .Where(name => prefixes.Any(prefix => name.StartsWith(prefix, StringComparison.Ordinal)))
                    .ToArray();
                Directory.CreateDirectory(target);
                File.WriteAllBytes(Path.Combine(target, platform), manifest);
                foreach (var name in names)
                {
                    var path = Path.Combine(target, name.Replace('/', Path.DirectorySeparatorChar));
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.WriteAllBytes(path, client.GetByteArrayAsync(source + name).Result);
                }
                RegisterText("EmbeddedAssetBundles", string.Join("\n", names));
                Debug.Log("[Host] build: " + names.Length + " embedded asset bundles in " + target);
                return names;
            }
        }

        /// <summary>A text file in the build's Resources. The engine stand-in makes TextAssets only from files and bundles,
        /// so the text goes through a one-asset bundle (Unity keeps built resources in such an archive too).</summary>
        public static TextAsset RegisterText(string path, string text)
        {
            var name = Path.GetFileName(path);
            var json = new JObject { { "assets", new JArray { new JObject { { "name", name }, { "text", text } } } } };
            var bundle = AssetBundle.LoadFromMemory(Encoding.UTF8.GetBytes(json.ToString()));
            var asset = bundle.LoadAsset<TextAsset>(name);
            bundle.Unload(false);   // the text stays; the game's own bundle clean-ups do not reach it
            Engine.RegisterResource(path, asset);
            return asset;
        }

        /// <summary>The tutorial's guide plates in Resources ("Tutorial/" and the name, one for each guide the tutorial settings name):
        /// blank placeholders with what the tutorial's player window uses, the guide's TutorialGuide and image, and a first child (the
        /// hand and text it moves onto the button it copies).</summary>
        public static void RegisterTutorialGuides()
        {
            var tutorials = (List<Galvezo.Models.Tutorial.TutorialData>)typeof(Galvezo.Models.Tutorial.TutorialSettingHoler)
                .GetField("tutorialDataList", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
            foreach (var guide in tutorials.SelectMany(t => t.playDataList).SelectMany(p => p.guideDataList))
            {
                var plate = new GameObject(guide.guidePlatePrefabName);
                plate.SetActive(false);
                plate.AddComponent<RectTransform>();
                plate.AddComponent<UnityEngine.UI.Image>();
                plate.AddComponent<Galvezo.UI.Tutorial.TutorialGuide>();
                Placeholders.Path(plate.transform, "TapGuide").gameObject.AddComponent<RectTransform>();
                Engine.RegisterResource("Tutorial/" + plate.name, plate);
                plate.SetActive(true);
            }
        }

        /// <summary>A fresh install: the app's cache (downloaded bundles, sound files, save data) emptied.</summary>
        public static void FreshInstall()
        {
            var cache = Application.temporaryCachePath;
            foreach (var directory in Directory.GetDirectories(cache)) Directory.Delete(directory, true);
            foreach (var file in Directory.GetFiles(cache)) File.Delete(file);
        }
    }
}

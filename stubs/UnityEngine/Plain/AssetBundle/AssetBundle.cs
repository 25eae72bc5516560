// Stand-in for UnityEngine.AssetBundle: a bundle read from the stand-in's JSON bundle file; LoadAsset gives a blank placeholder of the asked type for each listed asset.
//
// Bundle file format (there are no real bundles): UTF-8 JSON (a leading BOM is allowed)
//   {"name": "<bundle name, optional>",
//    "assets": [{"name": "<asset name>", "text": "<optional text, or a JSON object/array kept as JSON>", "type": "<optional .NET type>",
//                "parts": {"<optional child path, '' for the object itself>": ["<component type>", ...], ...}}, ...],
//    "manifest": [{"name": "<bundle name>", "hash": "<32 hex digits>", "dependencies": ["<bundle name>", ...]}, ...]}
// "assets" or "manifest" must be there; "manifest" only in the manifest bundle, which then also holds an asset named
// "AssetBundleManifest" (listed or not) giving the AssetBundleManifest; "dependencies" are the direct ones.
// Any other bytes are not a bundle: LoadFromMemory/LoadFromFile give null and log an error, as Unity does for bad data.
// LoadAsset(name, type) finds a listed asset by its full name, its file name, or its file name without extension
// (case-insensitive) and gives, once per asset and type (the same object again on later calls):
//   TextAsset: the UTF-8 bytes of "text"; ScriptableObject subtypes: CreateInstance, filled by JsonUtility.FromJsonOverwrite(text)
//   when text is given; GameObject: a new GameObject kept out of the scene and without lifecycle (like a registered resource;
//   Instantiate gives live copies); a Component type: such a GameObject with that component; Texture2D: blank 1x1;
//   Sprite, Material and other Object types with a parameterless constructor: a blank one; type Object: TextAsset when text is
//   given, else GameObject. The object's name is the file name without extension.
// "type" (a full type name such as "Galvezo.MapSettings", or a UnityEngine type's short name) says what the asset really is,
// for callers that ask for a base type (Object, ScriptableObject); asking for a type it is not gives null, as Unity does.
// "parts" are what a prefab asset (GameObject or Component) holds: its own components and its named children with theirs.
// Unlisted names give null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		const string ManifestAssetName = "AssetBundleManifest";

		sealed class Entry
		{
			public string name;
			public string text;
			public string type;
			public JObject parts;
		}

		static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();

		readonly List<Entry> m_Assets = new List<Entry>();
		AssetBundleManifest m_Manifest;
		readonly Dictionary<KeyValuePair<int, Type>, Object> m_Instances = new Dictionary<KeyValuePair<int, Type>, Object>();

		AssetBundle() { }

		static AssetBundle Read(byte[] binary, string defaultName)
		{
			JObject json;
			try
			{
				json = JToken.Parse(TextAsset.DecodeText(binary)) as JObject;
			}
			catch (Exception)
			{
				json = null;
			}
			if (json == null || !(json["assets"] is JArray || json["manifest"] is JArray)) return null;

			var bundle = new AssetBundle();
			bundle.name = json["name"] != null ? (string)json["name"] : defaultName;
			var assets = json["assets"] as JArray;
			if (assets != null)
			{
				foreach (var item in assets)
				{
					if (!(item is JObject) || item["name"] == null) continue;
					bundle.m_Assets.Add(new Entry { name = (string)item["name"], text = Text(item["text"]), type = (string)item["type"], parts = item["parts"] as JObject });
				}
			}
			var manifest = json["manifest"] as JArray;
			if (manifest != null)
			{
				var names = new List<string>();
				var hashes = new List<Hash128>();
				var dependencies = new List<string[]>();
				foreach (var item in manifest)
				{
					if (!(item is JObject) || item["name"] == null) continue;
					names.Add((string)item["name"]);
					hashes.Add(Hash128.Parse((string)item["hash"]));
					var deps = item["dependencies"] as JArray;
					dependencies.Add(deps == null ? new string[0] : deps.ToObject<string[]>());
				}
				bundle.m_Manifest = new AssetBundleManifest(names.ToArray(), hashes.ToArray(), dependencies.ToArray());
				bundle.m_Manifest.name = ManifestAssetName;
			}
			lock (s_Loaded) s_Loaded.Add(bundle);
			return bundle;
		}

		// "text" may also be written as a JSON object or array (a ScriptableObject's fields); it is then kept as compact JSON.
		static string Text(JToken token)
		{
			if (token == null || token.Type == JTokenType.Null) return null;
			return token is JValue ? (string)token : token.ToString(Newtonsoft.Json.Formatting.None);
		}

		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			var bundle = binary == null ? null : Read(binary, "");
			if (bundle == null) Debug.LogError("Failed to read data for the AssetBundle 'Memory'.");
			return bundle;
		}

		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return new AssetBundleCreateRequest(LoadFromMemory(binary)); }

		public static AssetBundle LoadFromFile(string path)
		{
			if (!File.Exists(path))
			{
				Debug.LogError("Unable to open archive file: " + path);
				return null;
			}
			var bundle = Read(File.ReadAllBytes(path), Path.GetFileName(path));
			if (bundle == null) Debug.LogError("Failed to read data for the AssetBundle '" + Path.GetFileName(path) + "'.");
			return bundle;
		}

		public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return new AssetBundleCreateRequest(LoadFromFile(path)); }

		public static void UnloadAllAssetBundles(bool unloadAllObjects)
		{
			AssetBundle[] all;
			lock (s_Loaded) all = s_Loaded.ToArray();
			foreach (var bundle in all) bundle.Unload(unloadAllObjects);
		}

		// Drops the bundle (it then equals null); with unloadAllLoadedObjects, also destroys what LoadAsset gave.
		public void Unload(bool unloadAllLoadedObjects)
		{
			lock (s_Loaded) s_Loaded.Remove(this);
			if (unloadAllLoadedObjects)
			{
				foreach (var asset in m_Instances.Values)
				{
					var component = asset as Component;
					Lifecycle.DestroyNow(component != null ? component.gameObject : asset);
				}
				if (m_Manifest != null) m_Manifest.m_Destroyed = true;
			}
			m_Instances.Clear();
			m_Destroyed = true;
		}

		public string[] GetAllAssetNames()
		{
			var names = new List<string>();
			foreach (var entry in m_Assets) names.Add(entry.name);
			if (m_Manifest != null && FindEntry(ManifestAssetName) < 0) names.Add(ManifestAssetName);
			return names.ToArray();
		}

		public bool Contains(string name)
		{
			return FindEntry(name) >= 0 || (m_Manifest != null && Matches(ManifestAssetName, name));
		}

		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }

		public Object LoadAsset(string name, Type type)
		{
			if (m_Manifest != null && Matches(ManifestAssetName, name))
				return type.IsAssignableFrom(typeof(AssetBundleManifest)) ? m_Manifest : null;
			int index = FindEntry(name);
			if (index < 0) return null;
			var concrete = PlaceholderType(m_Assets[index], type);
			if (concrete == null) return null;
			var key = new KeyValuePair<int, Type>(index, concrete);
			Object asset;
			if (m_Instances.TryGetValue(key, out asset) && asset) return asset;
			asset = CreatePlaceholder(m_Assets[index], concrete);
			if (asset != null) m_Instances[key] = asset;
			return asset;
		}

		public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }

		public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }

		public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest(LoadAsset(name, type)); }

		int FindEntry(string name)
		{
			for (int i = 0; i < m_Assets.Count; i++)
				if (Matches(m_Assets[i].name, name)) return i;
			return -1;
		}

		static string FileName(string assetName) { return assetName.Substring(assetName.LastIndexOf('/') + 1); }

		static string Stem(string assetName)
		{
			var file = FileName(assetName);
			int dot = file.LastIndexOf('.');
			return dot > 0 ? file.Substring(0, dot) : file;
		}

		static bool Matches(string assetName, string request)
		{
			return string.Equals(assetName, request, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(FileName(assetName), request, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(Stem(assetName), request, StringComparison.OrdinalIgnoreCase);
		}

		static Type FindType(string typeName)
		{
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				var type = assembly.GetType(typeName, false) ?? assembly.GetType("UnityEngine." + typeName, false);
				if (type != null) return type;
			}
			return null;
		}

		// The type of object the asset gives when asked as `asked`; null when it can't be one.
		static Type PlaceholderType(Entry entry, Type asked)
		{
			Type type = asked;
			var declared = entry.type != null ? FindType(entry.type) : null;
			if (declared != null)
			{
				if (asked.IsAssignableFrom(declared)) type = declared;
				else if (declared != typeof(GameObject) || !typeof(Component).IsAssignableFrom(asked)) return null;
			}
			else if (asked == typeof(Object)) type = entry.text != null ? typeof(TextAsset) : typeof(GameObject);
			if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract || typeof(AssetBundleManifest).IsAssignableFrom(type) || type == typeof(AssetBundle)) return null;
			return type;
		}

		// The prefab's parts: each child path made (an asset as well, so nothing wakes up), then the components of each.
		static void LayParts(GameObject go, JObject parts)
		{
			foreach (var part in parts)
			{
				var target = go.transform;
				foreach (var step in part.Key.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
				{
					var child = target.Find(step);
					if (child == null)
					{
						var made = new GameObject(step);
						made.m_IsAsset = true;
						child = made.transform;
						child.SetParent(target, false);
					}
					target = child;
				}
				foreach (var typeName in part.Value)
				{
					var component = FindType((string)typeName);
					if (component != null && target.gameObject.GetComponent(component) == null) target.gameObject.AddComponent(component);
				}
			}
		}

		static Object CreatePlaceholder(Entry entry, Type type)
		{
			string name = Stem(entry.name);
			Object asset;
			if (type == typeof(TextAsset)) return new TextAsset(Encoding.UTF8.GetBytes(entry.text ?? ""), name);
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				var go = new GameObject(name, type == typeof(RectTransform) ? typeof(RectTransform) : typeof(Transform));
				go.m_IsAsset = true;
				if (entry.parts != null) LayParts(go, entry.parts);
				if (type == typeof(GameObject)) return go;
				if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
				return go.AddComponent(type);
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				var so = ScriptableObject.CreateInstance(type);
				if (!string.IsNullOrEmpty(entry.text)) JsonUtility.FromJsonOverwrite(entry.text, so);
				asset = so;
			}
			else if (type == typeof(Texture2D)) asset = new Texture2D { w = 1, h = 1 };
			else if (type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				asset = (Object)Activator.CreateInstance(type, true);
			else return null;
			asset.name = name;
			return asset;
		}
	}
}

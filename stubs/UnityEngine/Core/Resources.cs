// Stand-in for UnityEngine.Resources: assets registered by the host (Engine.RegisterResource), else files under Engine.ResourcesPath (TextAssets, and ScriptableObjects filled from <path>.json).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly string[] s_Extensions = { ".json", ".txt", ".bytes", "" };

		static string Normalize(string path) { return (path ?? "").Replace('\\', '/').Trim('/'); }

		internal static void Register(string path, Object asset)
		{
			var go = asset as GameObject;
			var component = asset as Component;
			if (go == null && component != null) go = component.gameObject;
			if (go != null)
			{
				foreach (var g in Registry.Subtree(go)) g.m_IsAsset = true;
				if (go.transform.m_Parent == null) Registry.RemoveRoot(go);
				foreach (var c in go.GetComponentsInChildren<MonoBehaviour>(true)) Scheduler.StopAll(c);
			}
			s_Registered[Normalize(path)] = asset;
		}

		internal static IEnumerable<GameObject> RegisteredGameObjects()
		{
			var result = new List<GameObject>();
			foreach (var asset in s_Registered.Values)
			{
				var go = asset as GameObject;
				if (go == null && asset is Component) go = ((Component)asset).gameObject;
				if (go != null && !go.m_Destroyed && go.transform.m_Parent == null) result.Add(go);
			}
			return result;
		}

		internal static void Clear()
		{
			s_Registered.Clear();
			s_Loaded.Clear();
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			path = Normalize(path);
			Object asset;
			if (s_Registered.TryGetValue(path, out asset)) return Fit(asset, systemTypeInstance);
			if (s_Loaded.TryGetValue(path, out asset) && asset && systemTypeInstance.IsInstanceOfType(asset)) return asset;
			asset = LoadFile(path, systemTypeInstance);
			if (asset != null) s_Loaded[path] = asset;
			return asset;
		}

		// A registered asset as the asked type: a prefab answers for its GameObject and its components.
		static Object Fit(Object asset, Type type)
		{
			if (type.IsInstanceOfType(asset)) return asset;
			var go = asset as GameObject;
			if (go == null && asset is Component) go = ((Component)asset).gameObject;
			if (go == null) return null;
			if (type == typeof(GameObject)) return go;
			return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
		}

		static Object LoadFile(string path, Type type)
		{
			var root = Engine.ResourcesPath;
			if (string.IsNullOrEmpty(root)) return null;
			var basePath = Path.Combine(root, path);
			string name = Path.GetFileName(path);
			if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject))
			{
				if (!File.Exists(basePath + ".json")) return null;
				var so = ScriptableObject.CreateInstance(type);
				JsonUtility.FromJsonOverwrite(TextAsset.DecodeText(File.ReadAllBytes(basePath + ".json")), so);
				so.name = name;
				return so;
			}
			// Any other asset type, such as textures, audio or prefabs that were not registered,
			// gives null here, while Unity loads every asset type from its Resources folders.
			if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
			foreach (var extension in s_Extensions)
				if (File.Exists(basePath + extension))
					return new TextAsset(File.ReadAllBytes(basePath + extension), name);
			return null;
		}

		/// <summary>
		/// Loads synchronously during this call, unlike Unity, which loads in the background over
		/// later frames.
		/// </summary>
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest(Load(path, typeof(T))); }

		public static Object[] LoadAll(string path)
		{
			path = Normalize(path);
			var result = new List<Object>();
			var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			foreach (var pair in s_Registered)
			{
				var key = pair.Key;
				if (key.Length > path.Length + 1 && key.StartsWith(path + "/", StringComparison.OrdinalIgnoreCase) && key.IndexOf('/', path.Length + 1) < 0)
				{
					names.Add(key.Substring(path.Length + 1));
					result.Add(pair.Value);
				}
			}
			var root = Engine.ResourcesPath;
			var folder = string.IsNullOrEmpty(root) ? null : Path.Combine(root, path);
			if (folder != null && Directory.Exists(folder))
			{
				var files = Directory.GetFiles(folder);
				Array.Sort(files, StringComparer.Ordinal);
				foreach (var file in files)
				{
					var name = Path.GetFileNameWithoutExtension(file);
					if (file.EndsWith(".meta") || !names.Add(name)) continue;
					var asset = Load(path.Length == 0 ? name : path + "/" + name);
					if (asset != null) result.Add(asset);
				}
			}
			return result.ToArray();
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var pair in new List<KeyValuePair<string, Object>>(s_Loaded))
				if (ReferenceEquals(pair.Value, assetToUnload)) s_Loaded.Remove(pair.Key);
		}

		/// <summary>
		/// Finishes at once and frees nothing, while Unity unloads assets that nothing refers to.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			var operation = new AsyncOperation();
			operation.Finish();
			return operation;
		}

		public static Object[] FindObjectsOfTypeAll(Type type) { return Registry.FindAllObjects(type).ToArray(); }
	}
}

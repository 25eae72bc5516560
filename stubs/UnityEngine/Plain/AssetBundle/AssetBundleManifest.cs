// Stand-in for UnityEngine.AssetBundleManifest: the bundle names, hashes and dependencies read from the manifest bundle's "manifest" array.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AssetBundleManifest : Object
	{
		readonly string[] m_Names;
		readonly Dictionary<string, Hash128> m_Hashes = new Dictionary<string, Hash128>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<string, string[]> m_Dependencies = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);

		internal AssetBundleManifest(string[] names, Hash128[] hashes, string[][] dependencies)
		{
			m_Names = names;
			for (int i = 0; i < names.Length; i++)
			{
				m_Hashes[names[i]] = hashes[i];
				m_Dependencies[names[i]] = dependencies[i];
			}
		}

		public string[] GetAllAssetBundles() { return (string[])m_Names.Clone(); }

		// Bundles named "<name>.<variant>".
		public string[] GetAllAssetBundlesWithVariant()
		{
			var result = new List<string>();
			foreach (var name in m_Names)
				if (name.IndexOf('.', name.LastIndexOf('/') + 1) > 0) result.Add(name);
			return result.ToArray();
		}

		// An unknown bundle gives the zero (invalid) hash.
		public Hash128 GetAssetBundleHash(string assetBundleName)
		{
			Hash128 hash;
			return assetBundleName != null && m_Hashes.TryGetValue(assetBundleName, out hash) ? hash : default(Hash128);
		}

		public string[] GetDirectDependencies(string assetBundleName)
		{
			string[] deps;
			return assetBundleName != null && m_Dependencies.TryGetValue(assetBundleName, out deps) ? (string[])deps.Clone() : new string[0];
		}

		// Direct and indirect dependencies, each once, depth first, without the bundle itself.
		public string[] GetAllDependencies(string assetBundleName)
		{
			var result = new List<string>();
			var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { assetBundleName ?? "" };
			Collect(assetBundleName, seen, result);
			return result.ToArray();
		}

		void Collect(string assetBundleName, HashSet<string> seen, List<string> result)
		{
			foreach (var dep in GetDirectDependencies(assetBundleName))
			{
				if (!seen.Add(dep)) continue;
				result.Add(dep);
				Collect(dep, seen, result);
			}
		}
	}
}

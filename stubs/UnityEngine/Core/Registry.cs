// Stand-in engine bookkeeping (no Unity counterpart): the root GameObjects of the loaded scenes and the searches over them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Registry
	{
		// Root GameObjects of every loaded scene (DontDestroyOnLoad included), in sibling order.
		internal static readonly List<GameObject> Roots = new List<GameObject>();

		internal static void AddRoot(GameObject go)
		{
			if (!go.m_IsAsset && !go.m_Destroyed && !go.m_BeingDestroyed) Roots.Add(go);
		}

		internal static void RemoveRoot(GameObject go)
		{
			for (int i = Roots.Count - 1; i >= 0; i--)
				if (ReferenceEquals(Roots[i], go)) Roots.RemoveAt(i);
		}

		// Every GameObject in the loaded scenes, depth first (only the roots when rootsOnly).
		internal static IEnumerable<GameObject> LiveGameObjects(bool rootsOnly)
		{
			foreach (var root in Roots.ToArray())
			{
				if (root.m_Destroyed) continue;
				if (rootsOnly) yield return root;
				else foreach (var go in Subtree(root)) yield return go;
			}
		}

		internal static IEnumerable<GameObject> Subtree(GameObject go)
		{
			yield return go;
			foreach (var child in go.m_Transform.m_Children.ToArray())
				foreach (var descendant in Subtree(child.m_GameObject))
					yield return descendant;
		}

		// FindObjectsOfType: components (or GameObjects) of the type on active GameObjects of the loaded scenes.
		internal static List<Object> FindObjects(Type type, bool firstOnly)
		{
			var result = new List<Object>();
			foreach (var go in LiveGameObjects(false))
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) result.Add(go);
				foreach (var c in go.m_Components)
					if (type.IsInstanceOfType(c) && !c.m_Destroyed) result.Add(c);
				if (firstOnly && result.Count > 0) break;
			}
			return result;
		}

		// Resources.FindObjectsOfTypeAll: also inactive objects and registered assets.
		internal static List<Object> FindAllObjects(Type type)
		{
			var result = new List<Object>();
			var tops = new List<GameObject>(Roots);
			foreach (var asset in Resources.RegisteredGameObjects()) tops.Add(asset);
			foreach (var top in tops)
			{
				foreach (var go in Subtree(top))
				{
					if (type.IsInstanceOfType(go)) result.Add(go);
					foreach (var c in go.m_Components)
						if (type.IsInstanceOfType(c) && !c.m_Destroyed) result.Add(c);
				}
			}
			return result;
		}
	}
}

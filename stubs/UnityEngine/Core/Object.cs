// Stand-in for UnityEngine.Object: names, instance ids, Instantiate/Destroy/DontDestroyOnLoad/FindObjectsOfType, and Unity's "fake null" (a destroyed object equals null).
using System;
using System.Threading;

namespace UnityEngine
{
	/// <summary>
	/// Only these two members are declared here; Unity's HideFlags also has None and single flags
	/// such as HideInHierarchy and NotEditable.
	/// </summary>
	[Flags]
	public enum HideFlags
	{
		DontSave = 52,
		HideAndDontSave = 61,
	}

	public class Object
	{
		static int s_NextInstanceID;

		int m_InstanceID;
		internal string m_Name = "";
		internal bool m_Destroyed;

		public Object() { m_InstanceID = Interlocked.Increment(ref s_NextInstanceID); }

		public string name
		{
			get
			{
				var component = this as Component;
				return component != null && component.m_GameObject != null ? component.m_GameObject.m_Name : m_Name;
			}
			set
			{
				var component = this as Component;
				if (component != null && component.m_GameObject != null) component.m_GameObject.m_Name = value;
				else m_Name = value;
			}
		}

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return m_InstanceID; }

		// A copy made by Instantiate: a fresh id, alive.
		internal virtual Object CloneObject()
		{
			var copy = (Object)MemberwiseClone();
			copy.m_InstanceID = Interlocked.Increment(ref s_NextInstanceID);
			copy.m_Destroyed = false;
			return copy;
		}

		static bool IsNullOrDestroyed(Object o) { return (object)o == null || o.m_Destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNullOrDestroyed(x), yNull = IsNullOrDestroyed(y);
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object exists) { return !IsNullOrDestroyed(exists); }

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return this == (Object)other;
		}

		public override int GetHashCode() { return m_InstanceID; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// ---- Instantiate ----

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, true, false, default(Vector3), default(Quaternion)); }
		public static Object Instantiate(Object original, Transform parent) { return Cloner.Instantiate(original, parent, false, false, default(Vector3), default(Quaternion)); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Instantiate(original, parent, instantiateInWorldSpace, false, default(Vector3), default(Quaternion)); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, null, true, true, position, rotation); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Instantiate(original, parent, true, true, position, rotation); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

		// ---- Destroy ----

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if ((object)obj != null) Lifecycle.DestroyLater(obj, t); }
		public static void DestroyImmediate(Object obj) { if ((object)obj != null) Lifecycle.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject;
			var component = target as Component;
			if (go == null && component != null) go = component.gameObject;
			if (go == null) return;
			if (go.transform.m_Parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.m_Scene = SceneManagement.SceneManager.DontDestroyOnLoadHandle;
		}

		// ---- Find ----

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			var found = Registry.FindObjects(type, true);
			return found.Count > 0 ? found[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var found = Registry.FindObjects(typeof(T), false);
			var result = new T[found.Count];
			for (int i = 0; i < result.Length; i++) result[i] = (T)found[i];
			return result;
		}
		public static Object[] FindObjectsOfType(Type type) { return Registry.FindObjects(type, false).ToArray(); }
	}
}

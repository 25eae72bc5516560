// Stand-in for UnityEngine.GameObject: a named, tagged, layered object holding a Transform and components, with active state and lookups by name/tag.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;        // registered as a Resources asset: outside every scene, no lifecycle
		internal bool m_BeingDestroyed;
		internal int m_Scene;           // scene handle, meaningful on roots
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			Init(name, typeof(Transform));
			Registry.AddRoot(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (var type in components) AddComponent(type);
		}

		// For Instantiate: not yet in a scene, no lifecycle until placed.
		internal GameObject(string name, Type transformType) { Init(name, transformType); }

		void Init(string name, Type transformType)
		{
			m_Name = name;
			m_Scene = SceneManagement.SceneManager.TargetHandle;
			m_Transform = transformType == typeof(RectTransform) ? new RectTransform() : new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
		}

		public Transform transform { get { return m_Transform; } }

		public GameObject gameObject { get { return this; } }

		public bool isStatic { get; set; }

		/// <summary>
		/// Any int is stored here, whereas Unity accepts only layers 0 to 31 and logs an error for
		/// any other value.
		/// </summary>
		public int layer { get; set; }

		/// <summary>
		/// Any string is stored as a tag here, whereas Unity throws when the tag is not defined in
		/// its tag list.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value; } }

		public bool CompareTag(string tag) { return m_Tag == tag; }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (var t = m_Transform; t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			bool now = activeInHierarchy;
			if (was != now) Lifecycle.ActiveChanged(this, now);
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform)) return ReplaceTransform();
				Debug.LogError("Can't add component '" + componentType.Name + "' to " + name + " because such a component is already added to the game object!");
				return null;
			}
			// Only the first type named by each RequireComponent is added here, whereas Unity adds
			// every type the attribute names.
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (require.m_Type0 != null && GetComponent(require.m_Type0) == null) AddComponent(require.m_Type0);

			var component = (Component)Activator.CreateInstance(componentType, true);
			component.m_GameObject = this;
			m_Components.Add(component);
			var behaviour = component as MonoBehaviour;
			if (behaviour != null)
			{
				Lifecycle.Register(behaviour);
				if (!m_IsAsset && activeInHierarchy) Lifecycle.Activate(behaviour);
			}
			return component;
		}

		// As in Unity, adding a RectTransform replaces the plain Transform in place.
		RectTransform ReplaceTransform()
		{
			var old = m_Transform;
			var rect = new RectTransform();
			rect.m_GameObject = this;
			rect.m_LocalPosition = old.m_LocalPosition;
			rect.m_LocalRotation = old.m_LocalRotation;
			rect.m_LocalScale = old.m_LocalScale;
			rect.m_Parent = old.m_Parent;
			if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rect;
			foreach (var child in old.m_Children)
			{
				child.m_Parent = rect;
				rect.m_Children.Add(child);
			}
			old.m_Children.Clear();
			old.m_Destroyed = true;
			m_Components[0] = rect;
			m_Transform = rect;
			return rect;
		}

		public T GetComponent<T>()
		{
			foreach (var c in m_Components)
				if (c is T) return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in m_Components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			var result = new List<T>();
			foreach (var c in m_Components)
				if (c is T) result.Add((T)(object)c);
			return result.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			var found = new List<T>();
			Collect(m_Transform, false, found, true);
			return found.Count > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var found = new List<T>();
			Collect(m_Transform, includeInactive, found, false);
			return found.ToArray();
		}

		static bool Collect<T>(Transform t, bool includeInactive, List<T> found, bool firstOnly)
		{
			var go = t.m_GameObject;
			if (!includeInactive && !go.activeInHierarchy) return false;
			foreach (var c in go.m_Components)
			{
				if (c is T)
				{
					found.Add((T)(object)c);
					if (firstOnly) return true;
				}
			}
			foreach (var child in t.m_Children)
				if (Collect(child, includeInactive, found, firstOnly)) return true;
			return false;
		}

		public T GetComponentInParent<T>()
		{
			for (var t = m_Transform; t != null; t = t.m_Parent)
			{
				if (!t.m_GameObject.activeInHierarchy) continue;
				var c = t.m_GameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		// ---- messages ----

		public void SendMessage(string methodName, object value)
		{
			bool received = false;
			foreach (var c in m_Components.ToArray())
			{
				var behaviour = c as MonoBehaviour;
				if (behaviour == null || behaviour.m_Destroyed) continue;
				for (var type = c.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
				{
					var method = FindReceiver(type, methodName, value);
					if (method == null) continue;
					received = true;
					Lifecycle.Call(behaviour, method, method.GetParameters().Length == 1 ? new[] { value } : null);
					break;
				}
			}
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		static MethodInfo FindReceiver(Type type, string methodName, object value)
		{
			MethodInfo withoutArgument = null;
			foreach (var m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name != methodName) continue;
				var ps = m.GetParameters();
				if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) return m;
				if (ps.Length == 0) withoutArgument = m;
			}
			return withoutArgument;
		}

		// ---- finding ----

		public static GameObject Find(string name)
		{
			bool fromRoot = name.StartsWith("/");
			var path = fromRoot ? name.Substring(1) : name;
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			string rest = slash < 0 ? null : path.Substring(slash + 1);
			foreach (var go in Registry.LiveGameObjects(fromRoot))
			{
				if (go.m_Name != first || !go.activeInHierarchy) continue;
				if (rest == null) return go;
				var t = go.m_Transform.Find(rest);
				if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		/// <summary>
		/// A tag that is not defined gives null here, whereas Unity throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (var go in Registry.LiveGameObjects(false))
				if (go.m_Tag == tag && go.activeInHierarchy) return go;
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array here, whereas Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var result = new List<GameObject>();
			foreach (var go in Registry.LiveGameObjects(false))
				if (go.m_Tag == tag && go.activeInHierarchy) result.Add(go);
			return result.ToArray();
		}
	}
}

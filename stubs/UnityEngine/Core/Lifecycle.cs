// Stand-in engine bookkeeping (no Unity counterpart): the MonoBehaviour messages found by reflection, activation/enabling, the per-frame phases and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal sealed class Messages
	{
		internal MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnApplicationQuit;

		static readonly Dictionary<Type, Messages> s_Cache = new Dictionary<Type, Messages>();

		internal static Messages Of(Type type)
		{
			Messages m;
			lock (s_Cache)
			{
				if (s_Cache.TryGetValue(type, out m)) return m;
				var stop = typeof(ScriptableObject).IsAssignableFrom(type) ? typeof(ScriptableObject) : typeof(MonoBehaviour);
				m = new Messages
				{
					Awake = Find(type, "Awake", stop),
					OnEnable = Find(type, "OnEnable", stop),
					Start = Find(type, "Start", stop),
					Update = Find(type, "Update", stop),
					LateUpdate = Find(type, "LateUpdate", stop),
					FixedUpdate = Find(type, "FixedUpdate", stop),
					OnDisable = Find(type, "OnDisable", stop),
					OnDestroy = Find(type, "OnDestroy", stop),
					OnApplicationQuit = Find(type, "OnApplicationQuit", stop),
				};
				s_Cache[type] = m;
				return m;
			}
		}

		// The most derived declaration, of any access level, without parameters.
		static MethodInfo Find(Type type, string name, Type stop)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (var t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
			{
				var m = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
				if (m != null) return m.IsAbstract ? null : m;
			}
			return null;
		}
	}

	internal static class Lifecycle
	{
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();

		internal static object Call(object target, MethodInfo method, object[] args)
		{
			if (method == null) return null;
			try { return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
			catch (Exception e)
			{
				Debug.LogException(e);
				return null;
			}
		}

		internal static void Register(MonoBehaviour behaviour)
		{
			if (behaviour.m_Registered) return;
			behaviour.m_Registered = true;
			s_Behaviours.Add(behaviour);
		}

		static bool Live(MonoBehaviour b) { return !b.m_Destroyed && !b.m_GameObject.m_IsAsset; }

		// The GameObject became active in the hierarchy (or the behaviour was added to an active one).
		internal static void Activate(MonoBehaviour b)
		{
			if (!Live(b)) return;
			var messages = Messages.Of(b.GetType());
			if (!b.m_Awoken)
			{
				b.m_Awoken = true;
				Call(b, messages.Awake, null);
				if (b.m_Destroyed || !b.m_GameObject.activeInHierarchy) return;
			}
			if (b.m_Enabled && !b.m_EnableCalled)
			{
				b.m_EnableCalled = true;
				Call(b, messages.OnEnable, null);
			}
		}

		internal static void Deactivate(MonoBehaviour b)
		{
			if (b.m_EnableCalled)
			{
				b.m_EnableCalled = false;
				Call(b, Messages.Of(b.GetType()).OnDisable, null);
			}
			Scheduler.StopAll(b);
		}

		internal static void EnabledChanged(MonoBehaviour b)
		{
			if (!Live(b) || !b.m_Awoken || !b.m_GameObject.activeInHierarchy) return;
			if (b.m_Enabled && !b.m_EnableCalled)
			{
				b.m_EnableCalled = true;
				Call(b, Messages.Of(b.GetType()).OnEnable, null);
			}
			else if (!b.m_Enabled && b.m_EnableCalled)
			{
				b.m_EnableCalled = false;
				Call(b, Messages.Of(b.GetType()).OnDisable, null);
			}
		}

		// activeInHierarchy of go (and so of its descendants that are active themselves) changed to `active`.
		internal static void ActiveChanged(GameObject go, bool active)
		{
			if (go.m_IsAsset || go.m_Destroyed) return;
			foreach (var c in go.m_Components.ToArray())
			{
				if (go.activeInHierarchy != active) return;
				var b = c as MonoBehaviour;
				if (b == null) continue;
				if (active) Activate(b);
				else Deactivate(b);
			}
			foreach (var child in go.m_Transform.m_Children.ToArray())
				if (child.m_GameObject.m_ActiveSelf && child.m_Parent == go.m_Transform) ActiveChanged(child.m_GameObject, active);
		}

		// ---- frame phases ----

		internal static void RunStarts()
		{
			for (int i = 0; i < s_Behaviours.Count; i++)
			{
				var b = s_Behaviours[i];
				if (b.m_Started || !b.m_EnableCalled || !Live(b)) continue;
				b.m_Started = true;
				var start = Messages.Of(b.GetType()).Start;
				var routine = Call(b, start, null) as IEnumerator;
				if (routine != null && !b.m_Destroyed) Scheduler.Start(b, routine, "Start");
			}
		}

		internal static void RunUpdate() { Run(m => m.Update); }
		internal static void RunLateUpdate() { Run(m => m.LateUpdate); }
		/// <summary>
		/// FixedUpdate runs exactly once per Engine.Frame here, just before Update, whereas Unity
		/// calls it zero or more times per frame on its fixed timestep.
		/// </summary>
		internal static void RunFixedUpdate() { Run(m => m.FixedUpdate); }

		static void Run(Func<Messages, MethodInfo> pick)
		{
			foreach (var b in s_Behaviours.ToArray())
			{
				if (!b.m_Started || !b.m_EnableCalled || !Live(b)) continue;
				var method = pick(Messages.Of(b.GetType()));
				if (method != null) Call(b, method, null);
			}
		}

		internal static void ApplicationQuit()
		{
			foreach (var b in s_Behaviours.ToArray())
				if (Live(b)) Call(b, Messages.Of(b.GetType()).OnApplicationQuit, null);
		}

		// ---- destruction ----

		internal static void DestroyLater(Object obj, float delay)
		{
			s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		// End of frame: destroy what is due; OnDestroy may ask for more.
		internal static void ProcessDestroys()
		{
			for (int guard = 0; guard < 100; guard++)
			{
				var due = s_PendingDestroy.FindAll(p => p.Value <= Time.time);
				if (due.Count == 0) break;
				s_PendingDestroy.RemoveAll(p => p.Value <= Time.time);
				foreach (var p in due) DestroyNow(p.Key);
			}
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.m_Destroyed) return;
			var go = obj as GameObject;
			if (go != null)
			{
				DestroyGameObject(go);
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
				return;
			}
			var component = obj as Component;
			if (component != null)
			{
				var b = component as MonoBehaviour;
				if (b != null)
				{
					Deactivate(b);
					if (b.m_Awoken) Call(b, Messages.Of(b.GetType()).OnDestroy, null);
					Scheduler.StopAll(b);
				}
				if (component.m_GameObject != null) component.m_GameObject.m_Components.Remove(component);
				component.m_Destroyed = true;
				return;
			}
			var scriptable = obj as ScriptableObject;
			if (scriptable != null)
			{
				var messages = Messages.Of(scriptable.GetType());
				Call(scriptable, messages.OnDisable, null);
				Call(scriptable, messages.OnDestroy, null);
			}
			obj.m_Destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			if (go.m_BeingDestroyed) return;
			var all = new List<GameObject>(Registry.Subtree(go));
			foreach (var g in all) g.m_BeingDestroyed = true;

			foreach (var g in all)
				foreach (var c in g.m_Components.ToArray())
				{
					var b = c as MonoBehaviour;
					if (b != null && !b.m_Destroyed) Deactivate(b);
				}
			foreach (var g in all)
				foreach (var c in g.m_Components.ToArray())
				{
					var b = c as MonoBehaviour;
					if (b != null && !b.m_Destroyed && b.m_Awoken && !g.m_IsAsset) Call(b, Messages.Of(b.GetType()).OnDestroy, null);
				}

			var t = go.m_Transform;
			if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
			else Registry.RemoveRoot(go);
			foreach (var g in all)
			{
				foreach (var c in g.m_Components)
				{
					c.m_Destroyed = true;
					var b = c as MonoBehaviour;
					if (b != null) Scheduler.StopAll(b);
				}
				g.m_Destroyed = true;
			}
		}

		// Engine.Reset: everything goes, with OnDisable/OnDestroy.
		internal static void DestroyEverything()
		{
			for (int pass = 0; pass < 3 && Registry.Roots.Count > 0; pass++)
				foreach (var root in Registry.Roots.ToArray()) DestroyNow(root);
			foreach (var asset in Resources.RegisteredGameObjects()) DestroyNow(asset);
			foreach (var b in s_Behaviours.ToArray()) DestroyNow(b);
			Registry.Roots.Clear();
			s_Behaviours.Clear();
			s_PendingDestroy.Clear();
		}
	}
}

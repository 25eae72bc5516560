// Stand-in for UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode): scene loads happen at the start of the next Engine frame; the host's Engine.SceneBuilder makes each scene's objects.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1,
	}

	public struct Scene
	{
		internal readonly int m_Handle;

		internal Scene(int handle) { m_Handle = handle; }

		SceneManager.SceneData Data { get { return SceneManager.Find(m_Handle); } }

		public string name { get { var d = Data; return d != null ? d.Name : null; } }

		public bool isLoaded { get { var d = Data; return d != null && d.Loaded; } }

		public bool IsValid() { return Data != null; }

		public GameObject[] GetRootGameObjects()
		{
			var result = new List<GameObject>();
			GetRootGameObjects(result);
			return result.ToArray();
		}

		public void GetRootGameObjects(List<GameObject> rootGameObjects)
		{
			rootGameObjects.Clear();
			foreach (var go in Registry.Roots)
				if (go.m_Scene == m_Handle && !go.m_Destroyed) rootGameObjects.Add(go);
		}
	}

	public static class SceneManager
	{
		internal sealed class SceneData
		{
			internal int Handle;
			internal string Name;
			internal bool Loaded;
		}

		sealed class Pending
		{
			internal string Name;
			internal LoadSceneMode Mode;
			internal bool Unload;
			internal int Handle;
			internal AsyncOperation Operation;
		}

		internal const int DontDestroyOnLoadHandle = -1;

		static readonly List<SceneData> s_Scenes = new List<SceneData>();
		static readonly List<Pending> s_Pending = new List<Pending>();
		static int s_NextHandle;
		static int s_Active;
		static int s_Target;

		static SceneManager() { ResetState(); }

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		// The scene new GameObjects go to: the active one, or one being built additively.
		internal static int TargetHandle { get { return s_Target; } }

		internal static SceneData Find(int handle)
		{
			foreach (var s in s_Scenes)
				if (s.Handle == handle) return s;
			return null;
		}

		internal static void ResetState()
		{
			s_Scenes.Clear();
			s_Pending.Clear();
			s_Scenes.Add(new SceneData { Handle = DontDestroyOnLoadHandle, Name = "DontDestroyOnLoad", Loaded = true });
			s_NextHandle = 1;
			var first = NewScene("");
			s_Active = s_Target = first.Handle;
		}

		static SceneData NewScene(string name)
		{
			var data = new SceneData { Handle = s_NextHandle++, Name = name, Loaded = true };
			s_Scenes.Add(data);
			return data;
		}

		public static Scene GetActiveScene() { return new Scene(s_Active); }

		public static Scene GetSceneByName(string name)
		{
			foreach (var s in s_Scenes)
				if (s.Loaded && s.Handle != DontDestroyOnLoadHandle && s.Name == name) return new Scene(s.Handle);
			return default(Scene);
		}

		public static bool SetActiveScene(Scene scene)
		{
			var data = Find(scene.m_Handle);
			if (data == null || !data.Loaded || data.Handle == DontDestroyOnLoadHandle) return false;
			s_Active = s_Target = data.Handle;
			return true;
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			s_Pending.Add(new Pending { Name = sceneName, Mode = mode });
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			var operation = new AsyncOperation();
			s_Pending.Add(new Pending { Name = sceneName, Mode = mode, Operation = operation });
			return operation;
		}

		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			var operation = new AsyncOperation();
			s_Pending.Add(new Pending { Unload = true, Handle = scene.m_Handle, Operation = operation });
			return operation;
		}

		// Engine.Frame: carry out the loads and unloads asked for before this frame.
		internal static void ProcessPending()
		{
			if (s_Pending.Count == 0) return;
			var work = s_Pending.ToArray();
			s_Pending.Clear();
			foreach (var p in work)
			{
				if (p.Unload) DoUnload(p.Handle);
				else DoLoad(p.Name, p.Mode);
				if (p.Operation != null) p.Operation.Finish();
			}
		}

		static void DoLoad(string name, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (var root in Registry.Roots.ToArray())
					if (root.m_Scene != DontDestroyOnLoadHandle) Lifecycle.DestroyNow(root);
				s_Scenes.RemoveAll(s => s.Handle != DontDestroyOnLoadHandle);
			}
			// Any name makes a scene here, while Unity refuses a scene that is not in the build
			// settings and logs an error.
			var data = NewScene(name);
			if (mode == LoadSceneMode.Single) s_Active = data.Handle;
			s_Target = data.Handle;
			Engine.LoadedScenes.Add(name);
			try
			{
				if (Engine.SceneBuilder != null) Engine.SceneBuilder(name);
			}
			catch (Exception e) { Debug.LogException(e); }
			finally { s_Target = s_Active; }

			var handlers = sceneLoaded;
			if (handlers == null) return;
			foreach (UnityAction<Scene, LoadSceneMode> handler in handlers.GetInvocationList())
			{
				try { handler(new Scene(data.Handle), mode); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}

		static void DoUnload(int handle)
		{
			var data = Find(handle);
			if (data == null || handle == DontDestroyOnLoadHandle) return;
			foreach (var root in Registry.Roots.ToArray())
				if (root.m_Scene == handle) Lifecycle.DestroyNow(root);
			data.Loaded = false;
			s_Scenes.Remove(data);
			if (s_Active == handle)
			{
				var next = s_Scenes.Find(s => s.Handle != DontDestroyOnLoadHandle);
				// When no other scene is left, this makes a new empty one, while Unity refuses to
				// unload the last loaded scene.
				s_Active = next != null ? next.Handle : NewScene("").Handle;
			}
			s_Target = s_Active;
		}
	}
}

// Stand-in only, no Unity counterpart: the frame loop that the host and the tests drive (Unity's player loop), scene building, registered resources, and reset between tests.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly Stopwatch s_Clock = Stopwatch.StartNew();
		static double s_LastFrame = -1;
		static string s_ResourcesPath;
		static bool s_ResourcesPathSearched;
		internal static int s_MainThread;

		// Seconds per frame for Time.deltaTime; 0 means real elapsed time.
		public static float FixedDeltaTime { get; set; }

		// Called with a scene's name when SceneManager loads it, to create that scene's objects.
		public static Action<string> SceneBuilder { get; set; }

		// The names of the scenes loaded so far, in load order.
		public static readonly List<string> LoadedScenes = new List<string>();

		// The folder Resources.Load reads: by default the nearest "002_Assets/Resources" above the program or the current directory.
		public static string ResourcesPath
		{
			get
			{
				if (s_ResourcesPath == null && !s_ResourcesPathSearched)
				{
					s_ResourcesPathSearched = true;
					s_ResourcesPath = SearchResources(AppContext.BaseDirectory) ?? SearchResources(Directory.GetCurrentDirectory());
				}
				return s_ResourcesPath;
			}
			set { s_ResourcesPath = value; }
		}

		static string SearchResources(string start)
		{
			for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
			{
				var candidate = Path.Combine(dir.FullName, "002_Assets", "Resources");
				if (Directory.Exists(candidate)) return candidate;
			}
			return null;
		}

		// An asset that Resources.Load returns for that path; a GameObject registered so becomes a prefab outside every scene.
		public static void RegisterResource(string path, Object asset) { Resources.Register(path, asset); }

		// One frame: time, pending scene loads, Start, FixedUpdate, Update, coroutines, LateUpdate, end-of-frame coroutines, destruction.
		public static void Frame()
		{
			s_MainThread = Thread.CurrentThread.ManagedThreadId;
			double now = s_Clock.Elapsed.TotalSeconds;
			float delta = s_LastFrame < 0 ? 0f : (float)Math.Min(now - s_LastFrame, 0.1);
			s_LastFrame = now;
			if (FixedDeltaTime > 0f) delta = FixedDeltaTime;
			Time.Advance(delta);

			SceneManagement.SceneManager.ProcessPending();
			Lifecycle.RunStarts();
			Lifecycle.RunFixedUpdate();
			Scheduler.Resume(Scheduler.PhaseFixed);
			Lifecycle.RunUpdate();
			Scheduler.Resume(Scheduler.PhaseUpdate);
			Lifecycle.RunLateUpdate();
			Scheduler.Resume(Scheduler.PhaseEndOfFrame);
			Lifecycle.ProcessDestroys();
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++) Frame();
		}

		// Runs frames (about 1 ms apart, so sockets and HTTP can progress) until done() or the timeout; returns done().
		public static bool RunUntil(Func<bool> done, float timeoutSeconds = 10f)
		{
			var clock = Stopwatch.StartNew();
			while (!done())
			{
				if (clock.Elapsed.TotalSeconds >= timeoutSeconds) return done();
				Frame();
				Thread.Sleep(1);
			}
			return true;
		}

		// Back to a blank engine for the next test: every object destroyed (OnDisable/OnDestroy run), coroutines,
		// registered resources, scenes and PlayerPrefs cleared, Time restarted. SceneBuilder, FixedDeltaTime and ResourcesPath stay.
		// Holds a key down (Input.GetKey answers true) until it is released.
		public static void SetKey(KeyCode key, bool down)
		{
			if (down) Input.held.Add(key);
			else Input.held.Remove(key);
		}

		public static void Reset()
		{
			Input.held.Clear();
			Lifecycle.DestroyEverything();
			Scheduler.Clear();
			Resources.Clear();
			SceneManagement.SceneManager.ResetState();
			LoadedScenes.Clear();
			PlayerPrefs.DeleteAll();
			Time.Reset();
			s_LastFrame = -1;
		}
	}
}

// Stand-in for UniRx.MainThreadDispatcher: a DontDestroyOnLoad MonoBehaviour, made on demand, whose Update/LateUpdate run UniRx's main-thread work.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
	internal sealed class MainThreadDispatcher : MonoBehaviour
	{
		static MainThreadDispatcher instance;

		readonly object gate = new object();
		List<Action> posted = new List<Action>();
		readonly FrameRunner update = new FrameRunner();
		readonly FrameRunner lateUpdate = new FrameRunner();
		Subject<Unit> onApplicationQuit;

		// The live dispatcher, made when missing (first use, or after the engine destroyed it).
		public static MainThreadDispatcher Instance
		{
			get
			{
				var current = instance;
				if (current == null)
				{
					var go = new GameObject("MainThreadDispatcher");
					current = go.AddComponent<MainThreadDispatcher>();
					UnityEngine.Object.DontDestroyOnLoad(go);
					instance = current;
				}
				return current;
			}
		}

		// Runs the action on the main thread in this dispatcher's next Update (callable from any thread).
		public void Post(Action action)
		{
			lock (gate) posted.Add(action);
		}

		public static void StartUpdateMicroCoroutine(IEnumerator routine)
		{
			Instance.update.Add(routine);
		}

		public static void StartLateUpdateMicroCoroutine(IEnumerator routine)
		{
			Instance.lateUpdate.Add(routine);
		}

		public static void SendStartCoroutine(IEnumerator routine)
		{
			Instance.StartCoroutine(routine);
		}

		public static IObservable<Unit> OnApplicationQuitAsObservable()
		{
			var d = Instance;
			return d.onApplicationQuit ?? (d.onApplicationQuit = new Subject<Unit>());
		}

		// Calls the action once, in an Update of a later frame, when dueTime of Time.time has passed.
		public static IDisposable ScheduleDelay(TimeSpan dueTime, Action action)
		{
			var cancel = new BooleanDisposable();
			StartUpdateMicroCoroutine(DelayRoutine((float)dueTime.TotalSeconds, action, cancel, Time.frameCount, Time.time));
			return cancel;
		}

		// Calls the action every period of Time.time (each period counted from the previous call), at most once a frame.
		public static IDisposable SchedulePeriodic(TimeSpan period, Action action)
		{
			var cancel = new BooleanDisposable();
			StartUpdateMicroCoroutine(PeriodicRoutine((float)period.TotalSeconds, action, cancel, Time.frameCount, Time.time));
			return cancel;
		}

		// Calls the action in the Update of the frame `frames` frames after this one.
		public static IDisposable ScheduleFrames(int frames, Action action)
		{
			var cancel = new BooleanDisposable();
			StartUpdateMicroCoroutine(FrameRoutine(Time.frameCount + frames, action, cancel));
			return cancel;
		}

		// Calls the action in every Update (or LateUpdate) from the next one on.
		public static IDisposable EveryFrame(bool late, Action action)
		{
			var cancel = new BooleanDisposable();
			var routine = EveryFrameRoutine(action, cancel);
			if (late) StartLateUpdateMicroCoroutine(routine);
			else StartUpdateMicroCoroutine(routine);
			return cancel;
		}

		static IEnumerator DelayRoutine(float seconds, Action action, BooleanDisposable cancel, int startFrame, float startTime)
		{
			while (!cancel.IsDisposed)
			{
				if (Time.frameCount > startFrame && Time.time - startTime >= seconds)
				{
					action();
					yield break;
				}
				yield return null;
			}
		}

		static IEnumerator PeriodicRoutine(float seconds, Action action, BooleanDisposable cancel, int startFrame, float startTime)
		{
			while (!cancel.IsDisposed)
			{
				if (Time.frameCount > startFrame && Time.time - startTime >= seconds)
				{
					startFrame = Time.frameCount;
					startTime = Time.time;
					action();
				}
				yield return null;
			}
		}

		static IEnumerator FrameRoutine(int targetFrame, Action action, BooleanDisposable cancel)
		{
			while (!cancel.IsDisposed)
			{
				if (Time.frameCount >= targetFrame)
				{
					action();
					yield break;
				}
				yield return null;
			}
		}

		static IEnumerator EveryFrameRoutine(Action action, BooleanDisposable cancel)
		{
			while (!cancel.IsDisposed)
			{
				action();
				yield return null;
			}
		}

		void Update()
		{
			List<Action> actions = null;
			lock (gate)
			{
				if (posted.Count > 0)
				{
					actions = posted;
					posted = new List<Action>();
				}
			}
			if (actions != null)
			{
				foreach (var action in actions)
				{
					try { action(); }
					catch (Exception ex) { Debug.LogException(ex); }
				}
			}
			update.Run();
		}

		void LateUpdate()
		{
			lateUpdate.Run();
		}

		void OnApplicationQuit()
		{
			var subject = onApplicationQuit;
			if (subject == null) return;
			subject.OnNext(Unit.Default);
			subject.OnCompleted();
		}

		void OnDestroy()
		{
			if (ReferenceEquals(instance, this)) instance = null;
			lock (gate) posted.Clear();
			update.Clear();
			lateUpdate.Clear();
		}

		// Steps each routine once per Run; a routine added during a Run first steps in the next one. Errors are logged, not thrown.
		sealed class FrameRunner
		{
			List<IEnumerator> running = new List<IEnumerator>();
			readonly List<IEnumerator> added = new List<IEnumerator>();
			int generation;

			public void Add(IEnumerator routine)
			{
				lock (added) added.Add(routine);
			}

			public void Run()
			{
				List<IEnumerator> current;
				lock (added)
				{
					current = running;
					current.AddRange(added);
					added.Clear();
					running = new List<IEnumerator>(current.Count);
				}
				var startGeneration = generation;
				var kept = new List<IEnumerator>(current.Count);
				foreach (var routine in current)
				{
					if (generation != startGeneration) return;
					bool keep;
					try { keep = routine.MoveNext(); }
					catch (Exception ex)
					{
						keep = false;
						Debug.LogException(ex);
					}
					if (keep) kept.Add(routine);
				}
				if (generation == startGeneration) running.AddRange(kept);
			}

			public void Clear()
			{
				generation++;
				lock (added) added.Clear();
				running.Clear();
			}
		}
	}
}

// Stand-in engine bookkeeping (no Unity counterpart): runs coroutines: synchronously up to the first yield, then resumed by the frame loop when what they wait for is done.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Scheduler
	{
		internal const int PhaseFixed = 0, PhaseUpdate = 1, PhaseEndOfFrame = 2;

		static readonly List<Coroutine> s_Running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy || owner.m_Destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(owner, routine, methodName);
			s_Running.Add(co);
			Step(co);
			return co;
		}

		// Runs the coroutine until it yields something to wait for, or ends.
		static void Step(Coroutine co)
		{
			while (!co.m_Done)
			{
				var top = co.m_Stack[co.m_Stack.Count - 1];
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(co);
					return;
				}
				if (co.m_Done) return;
				if (!moved)
				{
					co.m_Stack.RemoveAt(co.m_Stack.Count - 1);
					if (co.m_Stack.Count == 0) Finish(co);
					continue;
				}
				var current = top.Current;
				var nested = current as IEnumerator;
				if (nested != null)
				{
					co.m_Stack.Add(nested);
					continue;
				}
				co.m_Wait = current;
				co.m_YieldFrame = Time.frameCount;
				var seconds = current as WaitForSeconds;
				if (seconds != null) co.m_ResumeTime = Time.time + seconds.m_Seconds;
				var other = current as Coroutine;
				if (other != null && !other.m_Done) other.m_Waiters.Add(co);
				return;
			}
		}

		static void Finish(Coroutine co)
		{
			co.m_Done = true;
			co.m_Stack.Clear();
			var waiters = co.m_Waiters.ToArray();
			co.m_Waiters.Clear();
			foreach (var w in waiters)
				if (!w.m_Done && ReferenceEquals(w.m_Wait, co)) Step(w);
		}

		static bool Ready(Coroutine co, int phase)
		{
			var wait = co.m_Wait;
			if (wait is WaitForEndOfFrame) return phase == PhaseEndOfFrame;
			if (co.m_YieldFrame >= Time.frameCount) return false;
			if (wait is WaitForFixedUpdate) return phase == PhaseFixed;
			if (phase != PhaseUpdate) return false;
			if (wait is WaitForSeconds) return Time.time >= co.m_ResumeTime;
			var other = wait as Coroutine;
			if (other != null) return other.m_Done;
			var operation = wait as AsyncOperation;
			if (operation != null) return operation.isDone;
			return true;
		}

		internal static void Resume(int phase)
		{
			foreach (var co in s_Running.ToArray())
			{
				if (co.m_Done) continue;
				if (co.m_Owner.m_Destroyed)
				{
					co.m_Done = true;
					continue;
				}
				if (Ready(co, phase)) Step(co);
			}
			s_Running.RemoveAll(c => c.m_Done);
		}

		internal static void Stop(MonoBehaviour owner, Coroutine co)
		{
			if (co != null && ReferenceEquals(co.m_Owner, owner)) co.m_Done = true;
		}

		internal static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (var co in s_Running)
				if (ReferenceEquals(co.m_Owner, owner) && ReferenceEquals(co.m_Routine, routine)) co.m_Done = true;
		}

		internal static void Stop(MonoBehaviour owner, string methodName)
		{
			foreach (var co in s_Running)
				if (ReferenceEquals(co.m_Owner, owner) && co.m_MethodName == methodName) co.m_Done = true;
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (var co in s_Running)
				if (ReferenceEquals(co.m_Owner, owner)) co.m_Done = true;
		}

		internal static void Clear()
		{
			foreach (var co in s_Running) co.m_Done = true;
			s_Running.Clear();
		}
	}
}

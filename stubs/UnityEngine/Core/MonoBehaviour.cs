// Stand-in for UnityEngine.MonoBehaviour: a scripted Behaviour whose Awake/OnEnable/Start/Update/... the Engine frame loop calls, and which runs coroutines.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_EnableCalled;
		internal bool m_Registered;

		public MonoBehaviour() { }

		internal override Object CloneObject()
		{
			var copy = (MonoBehaviour)base.CloneObject();
			copy.m_Awoken = copy.m_Started = copy.m_EnableCalled = copy.m_Registered = false;
			return copy;
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return Scheduler.Start(this, routine, null); }

		/// <summary>
		/// Only parameterless methods are found; Unity also offers StartCoroutine(string, object)
		/// to pass one argument to the coroutine.
		/// </summary>
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo method = null;
			for (var type = GetType(); type != null && method == null && type != typeof(MonoBehaviour); type = type.BaseType)
				method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			var routine = (IEnumerator)Lifecycle.Call(this, method, null);
			return routine == null ? null : Scheduler.Start(this, routine, methodName);
		}

		public void StopCoroutine(Coroutine routine) { Scheduler.Stop(this, routine); }
		public void StopCoroutine(IEnumerator routine) { Scheduler.Stop(this, routine); }
		public void StopCoroutine(string methodName) { Scheduler.Stop(this, methodName); }
		public void StopAllCoroutines() { Scheduler.StopAll(this); }
	}
}

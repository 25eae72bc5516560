// Stand-in for UnityEngine.Events.UnityEventBase/UnityEvent/UnityEvent<T0>: listener lists that Invoke calls in order.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
	[Serializable]
	public abstract class UnityEventBase
	{
		// Runtime listeners are not serialized in Unity, so a copy made by Instantiate starts without them:
		// they are kept beside the event rather than in one of its fields.
		static readonly ConditionalWeakTable<UnityEventBase, List<Delegate>> s_Calls = new ConditionalWeakTable<UnityEventBase, List<Delegate>>();

		internal List<Delegate> Calls
		{
			get { return s_Calls.GetOrCreateValue(this); }
		}

		public void RemoveAllListeners()
		{
			Calls.Clear();
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Calls.Add(call); }

		public void RemoveListener(UnityAction call) { Calls.RemoveAll(x => x.Equals(call)); }

		public void Invoke()
		{
			foreach (var call in Calls.ToArray())
				((UnityAction)call)();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Calls.Add(call); }

		public void RemoveListener(UnityAction<T0> call) { Calls.RemoveAll(x => x.Equals(call)); }

		public void Invoke(T0 arg0)
		{
			foreach (var call in Calls.ToArray())
				((UnityAction<T0>)call)(arg0);
		}
	}
}

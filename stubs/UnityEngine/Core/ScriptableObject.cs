// Stand-in for UnityEngine.ScriptableObject: a data object made by CreateInstance (Awake and OnEnable called if declared); Resources.Load fills one from JSON.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public ScriptableObject() { }

		public static ScriptableObject CreateInstance(Type type)
		{
			var instance = (ScriptableObject)Activator.CreateInstance(type, true);
			var messages = Messages.Of(type);
			Lifecycle.Call(instance, messages.Awake, null);
			Lifecycle.Call(instance, messages.OnEnable, null);
			return instance;
		}

		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}
}

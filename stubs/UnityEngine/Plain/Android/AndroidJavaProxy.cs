// Stand-in for UnityEngine.AndroidJavaProxy: a C# implementation of a Java interface. No Java side exists off Android, so nothing calls it;
// Invoke hands a call to the public method of that name, as Unity's does.
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaProxy
	{
		readonly string m_JavaInterface;

		public AndroidJavaProxy(string javaInterface)
		{
			m_JavaInterface = javaInterface;
		}

		public virtual AndroidJavaObject Invoke(string methodName, object[] args)
		{
			foreach (var method in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
				if (method.Name == methodName && method.GetParameters().Length == args.Length)
					return method.Invoke(this, args) as AndroidJavaObject;
			throw new System.MissingMethodException(m_JavaInterface, methodName);
		}

		// No Java object can be this proxy's Java side.
		public virtual bool equals(AndroidJavaObject obj)
		{
			return false;
		}

		public virtual int hashCode()
		{
			return GetHashCode();
		}
	}
}

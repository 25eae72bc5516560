// Stand-in for UnityEngine.AndroidJavaObject and AndroidJavaClass: there is no Java VM off Android, so an object keeps only its class name and every Java call throws NotSupportedException (the game must take its non-Android paths).
using System;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		readonly string m_ClassName;

		/// <summary>
		/// args are dropped; Unity passes them to the Java constructor.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args)
		{
			m_ClassName = className;
		}

		public void Call(string methodName, params object[] args)
		{
			throw NoJava(methodName);
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			throw NoJava(methodName);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			throw NoJava(methodName);
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			throw NoJava(methodName);
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			throw NoJava(fieldName);
		}

		Exception NoJava(string member)
		{
			return new NotSupportedException("No Java VM: " + m_ClassName + "." + member + " is only available on Android.");
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}

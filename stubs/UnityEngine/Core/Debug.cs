// Stand-in for UnityEngine.Debug: the engine's log, written to the console and handed to Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Log, warning and error calls hand the log handlers an empty stack trace here, whereas
		/// Unity passes the caller's stack trace.
		/// </summary>
		public static void Log(object message) { Write(LogType.Log, Text(message), ""); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, Text(message), ""); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogError(object message) { Write(LogType.Error, Text(message), ""); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }

		public static void LogException(Exception exception)
		{
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
		}

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		static void Write(LogType type, string message, string stackTrace)
		{
			switch (type)
			{
				case LogType.Log: Console.WriteLine(message); break;
				case LogType.Warning: Console.WriteLine("[Warning] " + message); break;
				case LogType.Error: Console.Error.WriteLine("[Error] " + message); break;
				default: Console.Error.WriteLine("[Exception] " + message + Environment.NewLine + stackTrace); break;
			}
			Application.CallLogCallback(message, stackTrace, type);
		}
	}
}

namespace UnityEngine.Assertions
{
	// Stand-in for UnityEngine.Assertions.Assert: two game files import the namespace and call nothing in it.
	public static class Assert
	{
	}
}

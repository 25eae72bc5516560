// Stand-in for UnityEngine.Application (and RuntimePlatform, NetworkReachability, SystemLanguage, LogType): a desktop player with data folders under the temp directory; Quit raises OnApplicationQuit.
using System.IO;
using System.Threading;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2,
	}

	public enum SystemLanguage
	{
		English = 10,
		Japanese = 22,
	}

	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4,
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		[System.ThreadStatic] static bool s_InLogCallback;

		// WindowsPlayer: the desktop player every platform switch of the game handles (LinuxPlayer has no asset-bundle folder).
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }

		public static bool isEditor { get { return false; } }

		public static bool isPlaying { get { return true; } }

		public static string dataPath { get { return Folder("Data"); } }
		public static string persistentDataPath { get { return Folder("Persistent"); } }
		public static string temporaryCachePath { get { return Folder("Cache"); } }
		public static string streamingAssetsPath { get { return Folder("StreamingAssets"); } }

		static string Folder(string name)
		{
			var path = Path.Combine(Path.GetTempPath(), "Galvezo", name);
			Directory.CreateDirectory(path);
			return path;
		}

		public static string version { get { return "1.0.0"; } }

		public static string identifier { get { return "com.galvezo.client"; } }

		public static int targetFrameRate { get; set; } = -1;

		public static bool runInBackground { get; set; }

		/// <summary>
		/// This is always reachable via LAN here, whereas Unity reports the device's current
		/// connection.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		/// <summary>
		/// This is always Japanese here, whereas Unity reports the operating system's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.Japanese; } }

		public static void Quit() { Lifecycle.ApplicationQuit(); }

		/// <summary>
		/// This only logs the URL, whereas Unity opens it in the system's browser or registered
		/// handler.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		// Debug.Log* hand each message here; as in Unity, handlers hear only the main (frame) thread's messages.
		internal static void CallLogCallback(string condition, string stackTrace, LogType type)
		{
			var handlers = logMessageReceived;
			if (handlers == null || s_InLogCallback) return;
			if (Engine.s_MainThread != 0 && Engine.s_MainThread != Thread.CurrentThread.ManagedThreadId) return;
			s_InLogCallback = true;
			try { handlers(condition, stackTrace, type); }
			catch (System.Exception e) { System.Console.Error.WriteLine("[Exception in logMessageReceived] " + e); }
			finally { s_InLogCallback = false; }
		}
	}
}

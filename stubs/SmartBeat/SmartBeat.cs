// Stand-in for SmartBeat.SmartBeat (SmartBeat crash-report SDK): there is no crash-report service here; the api key, log switch, user id and pause state are recorded.
namespace SmartBeat
{
	public static class SmartBeat
	{
		internal static string s_ApiKey;
		internal static bool s_EnableStackTrace;
		internal static bool s_LogEnabled;
		internal static string s_UserId;
		internal static bool s_Paused;

		public static void init(string apiKey, bool enableStackTrace)
		{
			s_ApiKey = apiKey;
			s_EnableStackTrace = enableStackTrace;
		}

		public static void enableLog()
		{
			s_LogEnabled = true;
		}

		public static void setUserId(string userId)
		{
			s_UserId = userId;
		}

		public static void onPause(bool pause)
		{
			s_Paused = pause;
		}
	}
}

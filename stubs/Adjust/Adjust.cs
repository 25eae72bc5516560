// Stand-in for com.adjust.sdk.Adjust (Adjust analytics SDK): there is no Adjust service here; the started config, the session callback parameters and the tracked events are recorded, and no callback is ever reported.
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
	public class Adjust : MonoBehaviour
	{
		internal static AdjustConfig s_Config;
		internal static readonly Dictionary<string, string> s_SessionCallbackParameters = new Dictionary<string, string>();
		internal static readonly List<AdjustEvent> s_TrackedEvents = new List<AdjustEvent>();

		public static void start(AdjustConfig adjustConfig)
		{
			s_Config = adjustConfig;
		}

		public static void addSessionCallbackParameter(string key, string value)
		{
			s_SessionCallbackParameters[key] = value;
		}

		public static void trackEvent(AdjustEvent adjustEvent)
		{
			s_TrackedEvents.Add(adjustEvent);
		}
	}
}

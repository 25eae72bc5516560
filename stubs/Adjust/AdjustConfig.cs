// Stand-in for com.adjust.sdk.AdjustConfig, AdjustEnvironment and AdjustLogLevel (Adjust analytics SDK): the start settings and callbacks, kept as given.
using System;

namespace com.adjust.sdk
{
	public enum AdjustEnvironment
	{
		Sandbox,
		Production,
	}

	public enum AdjustLogLevel
	{
		Verbose = 1,
		Debug,
		Info,
		Warn,
		Error,
		Assert,
		Suppress,
	}

	public class AdjustConfig
	{
		internal readonly string appToken;
		internal readonly AdjustEnvironment environment;
		internal AdjustLogLevel? logLevel;
		internal bool? sendInBackground;
		internal bool? launchDeferredDeeplink;
		internal string sceneName;
		/// <summary>
		/// In this stub the callbacks stored here are never called, since Adjust.start only keeps
		/// the config; the SDK reports event and session results and attribution changes to them.
		/// </summary>
		internal Action<AdjustEventSuccess> eventSuccessDelegate;
		internal Action<AdjustEventFailure> eventFailureDelegate;
		internal Action<AdjustSessionSuccess> sessionSuccessDelegate;
		internal Action<AdjustSessionFailure> sessionFailureDelegate;
		internal Action<string> deferredDeeplinkDelegate;
		internal Action<AdjustAttribution> attributionChangedDelegate;

		public AdjustConfig(string appToken, AdjustEnvironment environment)
		{
			this.appToken = appToken;
			this.environment = environment;
		}

		public void setLogLevel(AdjustLogLevel logLevel)
		{
			this.logLevel = logLevel;
		}

		public void setSendInBackground(bool sendInBackground)
		{
			this.sendInBackground = sendInBackground;
		}

		public void setLaunchDeferredDeeplink(bool launchDeferredDeeplink)
		{
			this.launchDeferredDeeplink = launchDeferredDeeplink;
		}

		public void setEventSuccessDelegate(Action<AdjustEventSuccess> eventSuccessDelegate, string sceneName = "Adjust")
		{
			this.sceneName = sceneName;
			this.eventSuccessDelegate = eventSuccessDelegate;
		}

		public void setEventFailureDelegate(Action<AdjustEventFailure> eventFailureDelegate, string sceneName = "Adjust")
		{
			this.sceneName = sceneName;
			this.eventFailureDelegate = eventFailureDelegate;
		}

		public void setSessionSuccessDelegate(Action<AdjustSessionSuccess> sessionSuccessDelegate, string sceneName = "Adjust")
		{
			this.sceneName = sceneName;
			this.sessionSuccessDelegate = sessionSuccessDelegate;
		}

		public void setSessionFailureDelegate(Action<AdjustSessionFailure> sessionFailureDelegate, string sceneName = "Adjust")
		{
			this.sceneName = sceneName;
			this.sessionFailureDelegate = sessionFailureDelegate;
		}

		public void setDeferredDeeplinkDelegate(Action<string> deferredDeeplinkDelegate, string sceneName = "Adjust")
		{
			this.sceneName = sceneName;
			this.deferredDeeplinkDelegate = deferredDeeplinkDelegate;
		}

		public void setAttributionChangedDelegate(Action<AdjustAttribution> attributionChangedDelegate, string sceneName = "Adjust")
		{
			this.sceneName = sceneName;
			this.attributionChangedDelegate = attributionChangedDelegate;
		}
	}
}

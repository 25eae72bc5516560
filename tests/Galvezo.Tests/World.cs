using System.Reflection;
using Galvezo.Server;
using Galvezo.Utility.Config;
using UniRx;
using UnityEngine;

namespace Galvezo.Tests
{
	// The program's surroundings for one test: a fresh engine world, the server stand-ins, and the API address the start sets.
	static class World
	{
		/// <summary>What went wrong in the log since Start: exceptions, errors, and warnings of a missing prefab or a failed download.</summary>
		public static readonly System.Collections.Generic.List<string> Problems = new System.Collections.Generic.List<string>();

		static World()
		{
			// The static constructor hooks the log once per process, and Start clears what it
			// collected.
			Application.logMessageReceived += (message, stack, type) =>
			{
				// && binds tighter than ||, so exceptions and errors always count, but warnings
				// count only with one of the two texts.
				if (type == LogType.Exception || type == LogType.Error || type == LogType.Warning && (message.Contains("KeyNotFound") || message.Contains("Retry downloading")))
					Problems.Add(type + ": " + message + "\n" + stack);
			};
		}

		public static void Start()
		{
			Engine.Reset();
			Problems.Clear();	// after the reset: what an earlier test's objects log as they are destroyed is not this test's
			Engine.FixedDeltaTime = 0f;
			// The reset stopped the asset-bundle loader's download coroutine; a new process would start without one.
			Galvezo.Asset.AssetBundle.Loader.Restart();
			// What the title clears when the app comes back to it: loads a reset cut off must not be waited for.
			Galvezo.Asset.AnimationLoader.Clear();
			Galvezo.Asset.AvatarLoader.Clear();
			Galvezo.Asset.EffectLoader.Clear();
			// A request in flight when the engine was reset never answers: a new process starts with nothing in the API send queue.
			var flags = BindingFlags.Static | BindingFlags.NonPublic;
			((System.Collections.IDictionary)typeof(Galvezo.Api.Requester).GetField("requests", flags).GetValue(null)).Clear();
			((System.Collections.Generic.Queue<System.Action>)typeof(Galvezo.Api.Requester).GetField("waiting", flags).GetValue(null)).Clear();
			typeof(Galvezo.Api.Requester).GetField("sending", flags).SetValue(null, false);
			// Nor has it a player yet: the lobby NPCs of an earlier test still listen to the last one's quest progress.
			typeof(Galvezo.Models.Player.Player).GetField("instance", flags).SetValue(null, null);
			// Nor cut-ins that an earlier test loaded (the game keeps their backgrounds for the whole run).
			typeof(Galvezo.Asset.CutInLoader).GetField("instance", flags).SetValue(null, null);
			StandIns.Start();
			// Only the API address is set; the other addresses are empty and the last value is 0.
			NetworkHost.SetAddress(StandIns.Settings.Url(StandIns.Settings.Api), string.Empty, string.Empty, string.Empty, 0);
		}

		/// <summary>A fresh install from the program's start, the host's person tapping (on to the quest's start from the lobby, if one is
		/// given) until the scene is loaded.</summary>
		public static void RunToScene(string scene, float seconds, string quest = null)
		{
			Start();
			Galvezo.Host.Taps.Reset();
			Galvezo.Host.Taps.Quest = quest;
			Galvezo.Host.Build.FreshInstall();
			Galvezo.Host.Program.Boot();
			Xunit.Assert.True(Galvezo.Host.Program.RunUntilScene(scene, seconds), "no " + scene + " scene");
		}

		/// <summary>From the start through the title into the host's Lobby scene, with the own player there and the first mission window closed.</summary>
		public static Galvezo.Scene.Lobby.Controller EnterLobby()
		{
			RunToScene("Lobby", 60f);
			var lobby = Object.FindObjectOfType<Galvezo.Scene.Lobby.Controller>();
			// Tapping goes on until the own player is in and no mission window is left open.
			Run(() => { Galvezo.Host.Taps.Step(); return lobby.MyPlayer != null && Object.FindObjectOfType<Galvezo.UI.Mission.MissionWindow>() == null; });
			return lobby;
		}

		/// <summary>The window (or part) once it is shown.</summary>
		public static T Opened<T>() where T : Component
		{
			T found = null;
			// The predicate stores what it finds, so the object is there once the wait ends.
			Run(() => (found = Object.FindObjectOfType<T>()) != null);
			return found;
		}

		/// <summary>A tap on a button (or the button on a part) once it can take it: shown, and its window's popup animation over.</summary>
		public static void Click(Component part)
		{
			// The part may be the button itself or carry one.
			var button = part as UnityEngine.UI.Button ?? part.GetComponent<UnityEngine.UI.Button>();
			Run(() => Galvezo.Host.Taps.Ready(button));
			Galvezo.Host.Taps.Click(button);
		}

		/// <summary>A tap on the button at a path under a window (such as the one named for the method its prefab wires it to).</summary>
		public static void Click(Component window, string path)
		{
			// Find gives null for a path with no child, and Click then fails the test.
			Click(window.transform.Find(path));
		}

		/// <summary>The test on a new device (a new Link account), then the first device back: the other tests play its account, 1001
		/// (signed in first when no test has yet, so that it is the first account whatever order the tests run in).</summary>
		public static void OnANewDevice(System.Action test)
		{
			var guide = false;
			new Galvezo.Api.GetSystemGuideRequest().Send().Subscribe(_ => guide = true);	// the Link settings
			Run(() => guide);
			var device = (QuateMex.Impl.LinkAuthBridge)typeof(QuateMex.Impl.LinkWrapper).GetField("authBridge", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
			// No token yet means no test has signed in. Signing in here makes the first device's
			// account exist before it is set aside.
			if (device.GetLinkDeviceToken() == null)
			{
				QuateMex.LinkLoginResult signedIn = null;
				QuateMex.LinkAuth.LoginToLinkServer((result, session) => signedIn = result);
				Run(() => signedIn != null);
			}
			// The first device's token is set aside and its session dropped, so the test signs in
			// as a new device.
			var token = device.GetLinkDeviceToken();
			device.SetLinkDeviceToken(null);
			QuateMex.LinkAuth.ClearLinkSessionToken();
			try
			{
				test();
			}
			finally
			{
				// The token is restored whether or not the test fails. The session is dropped
				// again so the next sign-in uses the first device's token.
				device.SetLinkDeviceToken(token);
				QuateMex.LinkAuth.ClearLinkSessionToken();
			}
		}

		public static void Run(System.Func<bool> done, float seconds = 20f)
		{
			// A wait that runs out fails the test as timed out; the default is 20 s.
			Xunit.Assert.True(Engine.RunUntil(done, seconds), "timed out");
		}
	}
}

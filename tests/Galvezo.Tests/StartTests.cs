using Galvezo.Asset;
using Galvezo.Host;
using Galvezo.Server;
using Galvezo.Utility;
using Galvezo.Utility.Config;
using UniRx;
using UnityEngine;
using Xunit;
using Loader = Galvezo.Asset.AssetBundle.Loader;
using System.Linq;

namespace Galvezo.Tests
{
	public class StartTests
	{
		[Fact]
		public void StartReachesTheTitleScene()
		{
			World.Start();
			Program.Boot();
			Assert.True(Program.RunUntilScene("Title", 60f));

			Assert.Equal(StandIns.Settings.Url(StandIns.Settings.Cache), NetworkHost.CacheServerUri);
			// Title is the only scene still loaded when the run stops.
			Assert.Equal(new[] { "Title" }, Engine.LoadedScenes.ToArray());
		}

		[Fact]
		public void TitleLoginReachesTheLobby()
		{
			World.Start();
			Program.Boot();
			Assert.True(Program.RunUntilScene("Lobby", 120f));

			Assert.Equal(ApiAnswers.SessionToken, SceneShared.Instance.Get<string>(SceneSharedKey.SessionToken));
			Assert.Equal(ApiAnswers.PlayerName, Models.Player.Player.Instance.PlayerName.Value);

			// The lobby's camera starts where the rail's first part ends, short of its far end.
			Galvezo.Scene.Lobby.CameraController camera = null;
			// The assignment inside the condition keeps the found camera for the assert after the
			// wait, which ends once the ratio is above 0.
			World.Run(() => (camera = Object.FindObjectOfType<Galvezo.Scene.Lobby.CameraController>()) != null && camera.RailRatio > 0f);
			Assert.True(camera.RailRatio < 1f);
		}

		[Fact]
		public void ServerSelectSavesTheEnteredAddressAndReachesTitle()
		{
			World.Start();
			Program.Boot(serverSelect: true);
			Assert.True(Program.RunUntilScene("Title", 60f));

			Assert.Equal(new[] { "ServerSelect", "Title" }, Engine.LoadedScenes.ToArray());
			// The shared host data stores the port as a uint, hence the cast.
			Assert.Equal((uint)StandIns.Settings.Api, SceneShared.Instance.Get<NetworkHostData>(SceneSharedKey.ServerAddresses).ApiServerPort);
			Assert.Equal(StandIns.Settings.Url(StandIns.Settings.Api).TrimEnd('/'), NetworkHost.ApiUri);
		}

		[Fact]
		public void AssetBundleIsDownloadedLoadedAndReleased()
		{
			World.Start();
			bool guide = false;
			new Api.GetSystemGuideRequest().Send().Subscribe(_ => guide = true);
			World.Run(() => guide);
			Loader.Restart();

			Galvezo.Asset.AssetBundle.AssetBundleDownloader downloader = null;
			Loader.CacheLoadAssetBundleAsync(new AssetBundlePath("sound/commonse.acb"), null, null).Subscribe(d => downloader = d);
			World.Run(() => downloader != null);
			TextAsset cues = null;
			downloader.LoadAssetAsync<TextAsset>(new AssetPath("CommonSe.acb.bytes")).Subscribe(t => cues = t);
			World.Run(() => cues != null);

			Assert.Contains("se_btl_action_attack_hit", cues.text);
			// While a reference is held, Release leaves the bundle loaded; after RemoveReference,
			// the next Release unloads it.
			downloader.AddReference();
			downloader.Release();
			Assert.False(downloader.IsUnloaded);
			downloader.RemoveReference();
			downloader.Release();
			Assert.True(downloader.IsUnloaded);
		}
	}
}

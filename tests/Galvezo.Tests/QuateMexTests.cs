using System.Linq;
using Galvezo.Host;
using Galvezo.Server;
using Galvezo.UI;
using QuateMex;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Galvezo.Tests
{
	public class QuateMexTests
	{
		static void StartWithGuide()
		{
			World.Start();
			bool done = false;
			new Api.GetSystemGuideRequest().Send().Subscribe(_ => done = true);
			World.Run(() => done);
		}

		static string SignIn()
		{
			string token = null;
			LinkLoginResult result = null;
			LinkAuth.LoginToLinkServer((r, t) => { result = r; token = t; });
			World.Run(() => result != null);
			Assert.True(result.IsSuccess, result.ToString());
			return token;
		}

		[Fact]
		public void SignInAndPasswordBackupRestoreTheSameAccount()
		{
			StartWithGuide();
			var token = SignIn();
			var account = LinkServer.PlayerIdOf(token);
			Assert.NotEqual(0, account);

			string generated = null;
			LinkPasswordBackupResult registered = null;
			LinkAuth.RegisterPasswordBackup("secret42", (r, user, gen) => { registered = r; generated = gen; });
			World.Run(() => registered != null);
			Assert.True(registered.IsSuccess);

			LinkRestoreAccountResult wrong = null;
			LinkAuth.RestoreWithPasswordBackup("secret42", "not-it", (r, device) => wrong = r);
			World.Run(() => wrong != null);
			Assert.Equal(LinkRestoreAccountResultCode.Invalid, wrong.Code);

			LinkAuth.ClearLinkDeviceToken();
			LinkAuth.ClearLinkSessionToken();
			LinkRestoreAccountResult restored = null;
			LinkAuth.RestoreWithPasswordBackup("secret42", generated, (r, device) => restored = r);
			World.Run(() => restored != null);
			Assert.True(restored.IsSuccess);
			Assert.Equal(account, LinkServer.PlayerIdOf(SignIn()));
		}

		[Fact]
		public void PurchaseEndsRefused()
		{
			StartWithGuide();
			SignIn();
			Engine.SceneBuilder = name => new GameObject(name + "PrefabHolder").AddComponent<PrefabHolder>();
			var ui = Scenes.BuildUi();
			SceneManager.LoadScene("Title");
			Engine.RunFrames(2);

			bool started = false;
			new Purchase.Controller().StartPurchase(() => started = true);
			World.Run(() => ui.GetCanvasChildren(Layer.Front).Any());

			Assert.False(started);
			Assert.Equal(WindowType.DialogError, ui.GetCanvasChildren(Layer.Front).Single().WindowType);
			Assert.Empty(ui.GetCanvasChildren(Layer.FrontBack));
		}
	}
}

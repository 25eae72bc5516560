using System.Linq;
using Galvezo.Host;
using Galvezo.Server;
using Galvezo.UI;
using Galvezo.UI.AccountBackup;
using Galvezo.UI.Menu;
using Galvezo.UI.WebView;
using Galvezo.Utility.Config;
using QuateMex;
using UnityEngine;
using Xunit;
using Button = UnityEngine.UI.Button;
using Text = UnityEngine.UI.Text;

namespace Galvezo.Tests
{
	// The footer's menu in the host's Lobby scene and the windows its entries open.
	public class MenuTests
	{
		// The host's Lobby scene with the footer's menu button tapped.
		static MenuWindow Menu()
		{
			World.EnterLobby();
			// Setting isOn raises the toggle's value-changed event, the same path a tap on the
			// menu button takes.
			Scenes.Get<UnityEngine.UI.Toggle>(Controller.Instance.GetFooter(), "menuButton").isOn = true;
			return World.Opened<MenuWindow>();
		}

		// The web view the window shows once it is open, and its URL.
		static string ShownUrl(WebViewWindow window)
		{
			// The web view is created after the window opens, so it is waited for before its URL
			// is read.
			World.Run(() => Object.FindObjectOfType<UniWebView>() != null);
			var url = Scenes.Get<string>(Object.FindObjectOfType<UniWebView>(), "m_Url");
			window.CloseWindow();
			// Both the web view and its window must be gone before returning; otherwise the next
			// entry's lookup could find the old ones.
			World.Run(() => Object.FindObjectOfType<UniWebView>() == null && Object.FindObjectOfType<WebViewWindow>() == null);
			return url;
		}

		[Fact]
		public void MenuEntriesOpenThePlayerInfoHelpContactAndSupportWindows()
		{
			var menu = Menu();

			World.Click(menu, "OnClickPlayerInfo");
			var profile = World.Opened<OwnPlayerProfile>();
			Assert.Equal(ApiAnswers.PlayerName, Scenes.Get<Text>(profile, "nameLabel").text);
			Assert.Equal("ID: " + ApiAnswers.PlayerCode, Scenes.Get<SyncText>(profile, "idLabel").text);
			// Closed through its background button, then the test waits for Unity's
			// destroyed-object null before the next entry.
			World.Click(profile.transform.Find("Common_PopWindowBg/Button_Common@button").GetComponent<Button>());
			World.Run(() => profile == null);

			// The expected URLs come from the same UrlConfig resource the game loads, not from the
			// test.
			var urls = Resources.Load<UrlConfig>("UrlConfig").urlSettings;
			World.Click(menu, "OnClickHelp");
			// Help shows the Help URL.
			Assert.Equal(urls.Single(u => u.type == UrlType.Help).url, ShownUrl(World.Opened<WebViewWindow>()));
			World.Click(menu, "OnClickContact");
			// The contact entry is expected to show the URL of type Faq.
			Assert.Equal(urls.Single(u => u.type == UrlType.Faq).url, ShownUrl(World.Opened<WebViewWindow>()));

			World.Click(menu, "OnClickOther");
			var other = World.Opened<SupportOthersWindow>();
			World.Click(Scenes.Get<Button>(other, "balanceButton"));
			// The balance window shows a total of 0 G stones.
			Assert.Equal("0", Scenes.Get<SyncText>(World.Opened<Galvezo.UI.Purchase.GStoneDetail>(), "totalGStoneText").text);

			Assert.Empty(World.Problems);
		}

		[Fact]
		public void AccountBackupRegistersATypedPasswordWithTheLinkServerAndRefusesAnEmptyOne()
		{
			var menu = Menu();
			World.Click(menu, "OnClickSuccession");
			World.Click(World.Opened<AccountBackupCaution>(), "OnClickOK");
			var input = World.Opened<InputAccountPassword>();
			// The password is typed into the InputField on the same object as the passwordText
			// label.
			var field = Scenes.Get<Text>(input, "passwordText").GetComponent<UnityEngine.UI.InputField>();

			// Deciding with nothing typed must be refused with an error dialog, and no backup is
			// registered.
			World.Click(input, "OnDecided");
			var refused = World.Opened<Galvezo.UI.Dialog.CommonDialog>();
			Assert.Equal(WindowType.DialogError, refused.WindowType);
			// The body shows the message key Msg_Common_2710 as its text.
			Assert.Equal("Msg_Common_2710", Scenes.Get<SyncText>(refused, "bodyText").text);
			World.Click(Scenes.Get<Button>(refused, "closeButton"));
			// The dialog has to be gone before the next OnDecided, so that World.Opened finds the
			// new window and not this one.
			World.Run(() => refused == null);

			Taps.Type(field, "secret42");
			World.Click(input, "OnDecided");
			var registered = World.Opened<RegisteredAccountBackup>();
			// Once registration succeeds, the input window has been destroyed and the registered
			// window shows the typed password beside a generated one.
			Assert.True(input == null);
			Assert.Equal("secret42", Scenes.Get<Text>(registered, "userPasswordText").text);
			var generated = Scenes.Get<Text>(registered, "generatedPasswordText").text;
			Assert.NotEmpty(generated);

			// The Link stand-in holds the backup: the two passwords restore the account.
			LinkRestoreAccountResult restored = null;
			LinkAuth.RestoreWithPasswordBackup("secret42", generated, (r, device) => restored = r);
			World.Run(() => restored != null);
			Assert.True(restored.IsSuccess);
			Assert.Empty(World.Problems);
		}
	}
}

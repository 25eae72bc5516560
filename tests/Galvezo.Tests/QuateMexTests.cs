using System.Linq;
using Galvezo.Host;
using Galvezo.Server;
using Galvezo.UI;
using Galvezo.UI.Dialog;
using Galvezo.UI.Purchase;
using QuateMex;
using UniRx;
using UnityEngine;
using Xunit;
using InputField = UnityEngine.UI.InputField;
using ScrollRect = UnityEngine.UI.ScrollRect;
using Text = UnityEngine.UI.Text;

namespace Galvezo.Tests
{
	public class QuateMexTests
	{
		/// <summary>
		/// The system guide sets the server addresses the Link calls below depend on.
		/// </summary>
		static void StartWithGuide()
		{
			World.Start();
			bool done = false;
			new Api.GetSystemGuideRequest().Send().Subscribe(_ => done = true);
			World.Run(() => done);
		}

		/// <summary>
		/// Returns the session token from the Link login. A failed login stops the test with the
		/// result's text as the message.
		/// </summary>
		static string SignIn()
		{
			string token = null;
			LinkLoginResult result = null;
			LinkAuth.LoginToLinkServer((r, t) => { result = r; token = t; });
			World.Run(() => result != null);
			// The result's text becomes the failure message, so a failed sign-in shows why.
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
			// The callback also receives the generated password, which the restore below needs
			// together with the typed one.
			LinkAuth.RegisterPasswordBackup("secret42", (r, user, gen) => { registered = r; generated = gen; });
			World.Run(() => registered != null);
			Assert.True(registered.IsSuccess);

			LinkRestoreAccountResult wrong = null;
			// The right typed password with the wrong generated one gives the Invalid code.
			LinkAuth.RestoreWithPasswordBackup("secret42", "not-it", (r, device) => wrong = r);
			World.Run(() => wrong != null);
			Assert.Equal(LinkRestoreAccountResultCode.Invalid, wrong.Code);

			// With both stored tokens cleared, the restore below starts without the current
			// sign-in.
			LinkAuth.ClearLinkDeviceToken();
			LinkAuth.ClearLinkSessionToken();
			LinkRestoreAccountResult restored = null;
			LinkAuth.RestoreWithPasswordBackup("secret42", generated, (r, device) => restored = r);
			World.Run(() => restored != null);
			Assert.True(restored.IsSuccess);
			// Signing in again after the restore maps to the same player id as before.
			Assert.Equal(account, LinkServer.PlayerIdOf(SignIn()));
		}

		// On a new device (a new Link account, with no birth date yet), the header's purchase button, then a birth date typed
		// into the age check and decided; then the test.
		static void PurchaseBornIn(int year, System.Action test)
		{
			World.Start();
			World.OnANewDevice(() =>
			{
				World.EnterLobby();
				World.Click(Object.FindObjectOfType<HeaderInformation>(), "OpenPurchaseWindow");
				var age = World.Opened<PurchaseAgeChecking>();
				// The year field gets the given year; month and day both get "1".
				foreach (var field in new[] { "yearText", "monthText", "dayText" })
					Taps.Type(Scenes.Get<Text>(age, field).GetComponent<InputField>(), field == "yearText" ? year.ToString() : "1");
				// Deciding the date leads to the store or to parental consent, depending on the
				// age, and the test's checks start there.
				World.Click(age, "CompleteAgeInputting");
				test();
			});
		}

		[Fact]
		public void APurchaseFromTheHeaderListsTheStoreProductsAndEndsRefused()
		{
			PurchaseBornIn(1990, () =>
			{
				var purchase = World.Opened<Galvezo.UI.Purchase.Purchase>();
				var products = Scenes.Get<ScrollRect>(purchase, "scrollView").content.GetComponentsInChildren<PurchaseProduct>();
				Assert.Equal(new[] { "standin.gstone.100", "standin.gstone.500" }, products.Select(p => Scenes.Get<SyncText>(p, "productName").text));
				World.Click(purchase, "OpenPurchaseHistory");
				// The purchase history window opens and is closed again before a product is
				// bought.
				World.Opened<PurchaseHistory>().CloseWindow();

				// Buying through the product's handler ends in a refusal dialog, and the paid G
				// stone count stays 0.
				World.Click(products[0], "BuyProduct");
				var refused = World.Opened<CommonDialog>();
				Assert.Equal("購入を完了することができません", Scenes.Get<SyncText>(refused, "bodyText").text);
				// No paid G stones are credited after the refusal.
				Assert.Equal(0, Models.Player.Player.Instance.BagInformation.GStone.Paid);

				// Even an order the Link server issued (the test's own answer) is not bought: the store stand-in cannot buy.
				LinkServer.AnswerNext("/purchase/orders/identifier", 200, "{\"link_order_id\":\"order-1\"}");
				LinkPurchaseResult bought = null;
				LinkPurchase.BuyProduct("standin.gstone.500", string.Empty, string.Empty, (r, id, info, world, points, balance, delivered, restrictions) => bought = r);
				World.Run(() => bought != null);
				// The code is LaunchStorePurchaseFailed, and no problem is recorded along the way.
				Assert.Equal(LinkPurchaseResultCode.LaunchStorePurchaseFailed, bought.Code);
				Assert.Empty(World.Problems);
			});
		}

		[Fact]
		public void AChildPurchasesOnlyAfterAParentConsents()
		{
			// Born ten years before the current year, with month and day 1, the player is a child.
			PurchaseBornIn(System.DateTime.Today.Year - 10, () =>
			{
				// The consent window opens first; the store opens only after consent is given.
				World.Click(World.Opened<PurchaseParentalConsenting>(), "ConsentWithParent");
				World.Opened<Galvezo.UI.Purchase.Purchase>();
				Assert.Empty(World.Problems);
			});
		}
	}
}

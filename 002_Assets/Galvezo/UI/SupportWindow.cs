/*
 * Shows the support menu. It opens the other-support sub-menu, web pages for notices and contact,
 * a cache clear, and the player's own profile. Setup stores the player name and code and shows the
 * profile button only when both are present. Button listeners are attached inside the VerticalOpen
 * callback, and closing plays a popup animation through OnClose.
 */
using Galvezo.Utility;
using Galvezo.UI.WebView;
using SolteRex;
using UnityEngine.UI;

namespace Galvezo.UI
{
	internal class SupportWindow : Window
	{
		[UnityEngine.SerializeField] Button otherButton;
		[UnityEngine.SerializeField] Button noticeButton;
		[UnityEngine.SerializeField] Button contactButton;
		[UnityEngine.SerializeField] Button cleanCacheButton;
		[UnityEngine.SerializeField] Button successionButton;
		[UnityEngine.SerializeField] Button playerProfileButton;


		string playerName;
		string playerCode;

		public override void OnOpen()
		{
			this.VerticalOpen(
				() =>
				{
					base.OnOpen();
					// Unlike the sub-menu, the common button calls CloseWindow directly, and
					// OnClose then plays the popup animation.
					transform.Find("Button_Common@button").GetComponent<Button>().onClick.AddListener(CloseWindow);
					RegisterContentButton();
				});
		}

		public override void OnClose()
		{
			this.PopupClose(
				() =>
				{
					base.OnClose();
				});
		}

		public override bool OnBackKey()
		{
			PlayBackKeySe();
			CloseWindow();

			return true;
		}

		public void Setup(string playerName, string playerCode)
		{
			this.playerName = playerName;
			this.playerCode = playerCode;
			// The profile button stays hidden if either value is null or empty.
			playerProfileButton.gameObject.SetActive(!string.IsNullOrEmpty(playerName) && !string.IsNullOrEmpty(playerCode));
		}

		private void RegisterContentButton()
		{
			otherButton.onClick.AddListener(OpenSupportOtherWindow);
			noticeButton.onClick.AddListener(OpenNoticeWindow);
			contactButton.onClick.AddListener(OpenContactWindow);
			cleanCacheButton.onClick.AddListener(CleanCache);
			successionButton.onClick.AddListener(OpenSuccessionWindow);
			playerProfileButton.onClick.AddListener(OpenOwnPlayerProfile);
		}

		private void OpenSupportOtherWindow()
		{
			// The sub-menu is opened on this window's layer with its balance button hidden.
			SupportOthersWindow supportOthersWindow = MainController.AddWindow<SupportOthersWindow>(WindowType.SupportOtherWindow, CurrentLayer);
			supportOthersWindow.SetOpenBlanceButtonEnabled(false);
		}

		private void OpenNoticeWindow()
		{
			var windowObject = MainController.ShowWebViewWindow();
			windowObject.LoadURL(UrlType.Information);
		}

		private void OpenContactWindow()
		{
			var windowObject = MainController.ShowWebViewWindow();
			windowObject.LoadURL(UrlType.Faq);
		}

		/// <summary>
		/// キャッシュの削除
		/// </summary>
		private void CleanCache()
		{
			// A "no" answer leaves everything as it is. After a "yes", the ClearCache result
			// decides which text dialog appears.
			MainController.ShowYesNoDialog(new MessageId("Msg_Common_2210"), (bool select)=>
			{
				if (!select)
				{
					return;
				}

				if (UnityEngine.Caching.ClearCache())
				{
					MainController.ShowTextDialog(new MessageId("Msg_Common_2220"));
				}
				else
				{
					MainController.ShowTextDialog(new MessageId("Msg_Common_2230"));
				}

				// The sound and movie caches are cleared whether or not Unity's cache clear
				// succeeded.
				Asset.SoundLoader.CacheClear();
				Movie.MovieResourceInstaller.ClearCache();
			});
		}


		private void OpenSuccessionWindow()
		{

		}

		private void OpenOwnPlayerProfile()
		{
			// The profile opens on the FrontBack layer rather than this window's layer, and Setup
			// takes the code before the name.
			OwnPlayerProfile ownPlayerProfile = MainController.AddWindow<OwnPlayerProfile>(WindowType.DetailOwnPlayer, Layer.FrontBack);
			ownPlayerProfile.Setup(playerCode, playerName);
		}
	}
}

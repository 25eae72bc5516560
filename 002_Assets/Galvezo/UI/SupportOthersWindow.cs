/*
 * Shows a sub-menu of support links. Its close button and the back key play a popup close and then
 * CloseWindow. One button opens an in-game balance window and the rest open web pages by UrlType.
 * The button listeners are attached only inside the VerticalOpen callback, after base.OnOpen.
 * SetOpenBlanceButtonEnabled only shows or hides the balance button and can be called at any time.
 */
using Galvezo.Utility;
using Galvezo.UI.WebView;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI
{
	internal class SupportOthersWindow : Window
	{
		[SerializeField] Button balanceButton;
		[SerializeField] Button creditLimitButton;
		[SerializeField] Button commerceButton;
		[SerializeField] Button fundSettlementButton;
		[SerializeField] Button copyrightButton;
		[SerializeField] Button privacyPolicyButton;
		[SerializeField] Button termsOfServiceButton;


		public override void OnOpen()
		{
			// Everything runs in the VerticalOpen callback, so the buttons are wired only once the
			// opening animation finishes.
			this.VerticalOpen(
				() =>
				{
					base.OnOpen();
					// Uses Close rather than CloseWindow, so the popup close animation plays
					// first.
					transform.Find("Button_Common@button").GetComponent<Button>().onClick.AddListener(Close);

					RegisterContentButton();
				});
		}

		public override void OnClose()
		{
			// No animation here; Close has already played PopupClose before CloseWindow.
			base.OnClose();
		}

		public override bool OnBackKey()
		{
			PlayBackKeySe();
			Close();
			return true;
		}

		public void SetOpenBlanceButtonEnabled(bool enabled)
		{
			this.balanceButton.gameObject.SetActive(enabled);
		}

		private void Close()
		{
			this.PopupClose(CloseWindow);
		}

		private void RegisterContentButton()
		{
			balanceButton.onClick.AddListener(OpenBalanceWindow);
			creditLimitButton.onClick.AddListener(OpenCreditLimitWindow);
			commerceButton.onClick.AddListener(OpenCommerceWindow);
			fundSettlementButton.onClick.AddListener(OpenFundSettlementWindow);
			copyrightButton.onClick.AddListener(OpenCopyrightWindow);
			privacyPolicyButton.onClick.AddListener(OpenPrivacyPolicyWindow);
			termsOfServiceButton.onClick.AddListener(OpenTermsOfServiceButtonWindow);
		}

		/// <summary>
		/// WebViewアプリケーション用の処理
		/// </summary>
		/// <param name="type"></param>
		private void OpenWebView(UrlType type)
		{
			// Opens the shared web view window and loads the page for the given UrlType into it.
			var windowObject = MainController.ShowWebViewWindow();
			windowObject.LoadURL(type);
		}

		private void OpenBalanceWindow()
		{
			// Opens the balance window on this window's own layer.
			MainController.AddWindow(WindowType.GStoneDetail, CurrentLayer);

		}

		private void OpenCreditLimitWindow()
		{
			OpenWebView(UrlType.PurcaseLimit);
		}

		private void OpenCommerceWindow()
		{
			// 商取引ウインドウ
			OpenWebView(UrlType.Tokusyo);
		}

		private void OpenFundSettlementWindow()
		{
			// 資金決済ウインドウ
			OpenWebView(UrlType.Shikin);
		}

		private void OpenCopyrightWindow()
		{
			// 著作権ウインドウ
			OpenWebView(UrlType.Copyright);
		}

		private void OpenPrivacyPolicyWindow()
		{
			// プライバシーポリシー
			OpenWebView(UrlType.Privacy);
		}

		private void OpenTermsOfServiceButtonWindow()
		{
			// 利用規約
			OpenWebView(UrlType.Terms);
		}
	}
}

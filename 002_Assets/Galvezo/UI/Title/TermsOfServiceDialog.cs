/*
 * Terms-of-service window that the back key cannot close, so it is left only through
 * AgreeWithTermsOfService, which closes it and then raises OnAgreeWithTermsOfService. Its other
 * two actions open the terms or the privacy policy in a web view window.
 */
using System;
using Galvezo.UI.Title;

namespace Galvezo.UI.Title
{
    using Galvezo.UI.WebView;
    using Galvezo.Utility;

    /// <summary>
    /// 利用規約
    /// </summary>
    public class TermsOfServiceDialog : Window
    {
        public Action OnAgreeWithTermsOfService;

        /// <summary>
        /// 戻るキー
        /// </summary>
        public override bool OnBackKey()
        {
            // 閉じれない
            return true;
        }

        /// <summary>
        /// 同意した時
        /// </summary>
        public void AgreeWithTermsOfService()
        {
            // Closes first, so any window a handler opens is opened after this one has closed.
            CloseWindow();

            OnAgreeWithTermsOfService?.Invoke();
        }

        /// <summary>
        /// 利用規約を開く時
        /// </summary>
        public void OpenTermsOfService()
        {
            var web = SingletonMonoBehaviour<Controller>.Instance.ShowWebViewWindow();
            web.LoadURL(UrlType.Terms);
        }

        /// <summary>
        /// プライバシーポリシーを開く時
        /// </summary>
        public void OpenPrivacyPolicy()
        {
            var web = SingletonMonoBehaviour<Controller>.Instance.ShowWebViewWindow();
            web.LoadURL(UrlType.Privacy);
        }
    }
}

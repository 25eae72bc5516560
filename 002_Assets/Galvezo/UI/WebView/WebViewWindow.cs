/*
 * Shows a web page in a native web view laid over a reference rect. The view is created only after
 * the popup open animation finishes. It is hidden and destroyed before the popup close animation
 * runs.
 */
using Galvezo.Utility;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace Galvezo.UI.WebView
{
    public class WebViewWindow : Window
    {
        [SerializeField]
        RectTransform reffrencedTransform;

        bool windowOpened;
        UniWebView webView;
        CompositeDisposable disposable = new CompositeDisposable();

        public override void OnOpen()
        {
            this.PopupOpen(() =>
            {
                // SetUrl's per-frame subscription waits on this flag.
                windowOpened = true;
            });
        }

        public override void OnClose()
        {
            if (webView != null)
            {
                webView.Hide(false, UniWebViewTransitionEdge.None, 0.4f);
                // The view is hidden without a transition edge, and then its GameObject is
                // destroyed.
                Destroy(webView.gameObject);
            }

            this.PopupClose(base.OnClose);
        }

        public override bool OnBackKey()
        {
            PlayBackKeySe();
            CloseWindow();
            return true;
        }

        public override void OnInactivate()
        {
            CloseWindow();
        }

        public void LoadURL(UrlType type)
        {
            var url = WebViewUrlHolder.GetUrl(type);
            SetUrl(url);
        }

        public void SetUrl(string url)
        {
            // Polls every frame until the window is open, then creates the view on the first open
            // frame.
            this.UpdateAsObservable()
                .SkipWhile(_ => !windowOpened)
                .Subscribe(_ =>
                {
                    CreateWebView(url);

                    // Disposing the composite ends this subscription, so only one view is made. A
                    // later SetUrl adds to the already disposed composite, which disposes the new
                    // subscription at once, so that call creates no view.
                    if (disposable != null && !disposable.IsDisposed)
                    {
                        disposable.Dispose();
                    }
                })
                .AddTo(disposable);
        }

        void CreateWebView(string url)
        {
            webView = (new GameObject("WebView")).AddComponent<UniWebView>();
            // The device back button is left to OnBackKey, which closes the window.
            webView.SetBackButtonEnabled(false);

            webView.ReferenceRectTransform = reffrencedTransform;
            // Applies the reference rect to the view's frame before the page loads.
            webView.UpdateFrame();
            webView.Load(url, false);
            webView.Show(false, UniWebViewTransitionEdge.None, 0.4f);
        }
    }
}

/*
 * Routes incoming deep links to at most two application callbacks, one for restore tokens and one
 * for plain URLs. Setting or clearing either callback goes through RefreshCallback. It registers
 * with the bridge when the first callback appears and calls the parameterless AcceptDeepLink when
 * the last one is cleared. Each link is first checked against the restore pattern; anything else
 * goes to the URL callback or is logged.
 */
using System;

namespace QuateMex.Impl
{
    /// <summary>
    /// LinkDeepLinkの実装クラス。
    /// </summary>
    public class LinkDeepLinkWrapper
    {
        private LinkDeepLinkBridge bridge;

        /// <summary>
        /// Tracks whether OnAcceptDeepLink is currently registered with the bridge. Starts false,
        /// matching a bridge with nothing registered.
        /// </summary>
        private bool callbackEnabled = false;
        private LinkDeepLink.AcceptUrlCallback onAcceptUrl = null;
        private LinkDeepLink.AcceptLinkTokenCallback onAcceptLinkToken = null;

        public LinkDeepLinkWrapper(LinkContext context)
        {
            this.bridge = context.DeepLinkBridge;
        }

        private void RefreshCallback()
        {
            bool newCallbackEnabled = this.onAcceptUrl != null || this.onAcceptLinkToken != null;
            // No bridge call is made when nothing changed, so replacing one callback with another
            // keeps the existing registration.
            if (newCallbackEnabled == this.callbackEnabled)
            {
                return;
            }
            if (newCallbackEnabled)
            {
                this.bridge.AcceptDeepLink(OnAcceptDeepLink);
            }
            else
            {
                this.bridge.AcceptDeepLink();
            }
            this.callbackEnabled = newCallbackEnabled;
        }

        private void OnAcceptDeepLink(LinkDeepLinkBridge.DeepLinkKind kind, string value)
        {
            if (this.onAcceptLinkToken != null)
            {
                var urlElements = value.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
                int urlElementCount = urlElements.Length;
                if (1 < urlElementCount)
                {
                    string path = urlElements[urlElementCount - 2];
                    string data = urlElements[urlElementCount - 1];
                    switch (path)
                    {
                        // Only a "restore" segment is recognised. Its data goes to the token
                        // callback and returns early, so the URL callback is not called for that
                        // link.
                        case "restore":
                            this.onAcceptLinkToken(LinkDeepLink.TokenKind.RestoreToken, data);
                            return;
                    }
                }
            }
            if (this.onAcceptUrl != null)
            {
                this.onAcceptUrl(value);
            }
            else
            {
                // UIが登録されていない場合、ブリッジのデフォルト動作(isInitialプロパティによるブリッジ実装依存の再表示抑制)の影響を受けないよう、受け取ったDeepLinkはここで消化する。(Unityが消化する正規の手段は無い)
                LinkSystem.Log("Unhandled URL: " + value);
            }
        }

        /// <summary>
        /// アプリケーションにやってくるDeepLinkのURLを <see cref="LinkDeepLinkBridge.AcceptDeepLink(LinkDeepLinkBridge.AcceptDeepLinkCallback)"/> で受け取る設定を解除する。
        /// </summary>
        public void AcceptUrl()
        {
            this.onAcceptUrl = null;
            RefreshCallback();
        }

        /// <summary>
        /// Passing null here has the same effect as the parameterless overload.
        /// </summary>
        public void AcceptUrl(LinkDeepLink.AcceptUrlCallback callback)
        {
            this.onAcceptUrl = callback;
            RefreshCallback();
        }

        /// <summary>
        /// アプリケーションにやってくるDeepLinkの特定要素が抽出されたURLを <see cref="LinkDeepLinkBridge.AcceptDeepLink(LinkDeepLinkBridge.AcceptDeepLinkCallback)"/> で受け取る設定を解除する。
        /// </summary>
        public void AcceptLinkToken()
        {
            this.onAcceptLinkToken = null;
            RefreshCallback();
        }

        public void AcceptLinkToken(LinkDeepLink.AcceptLinkTokenCallback callback)
        {
            this.onAcceptLinkToken = callback;
            RefreshCallback();
        }
    }
}

// Stands in for the QuateMex SDK core: LinkWrapper, which builds the SDK's context and holds the Auth, Purchase and DeepLink implementations.
using System;
using System.Collections.Generic;

namespace QuateMex.Impl
{
    public class LinkWrapper
    {
        private static LinkWrapper instance;

        // Android 以外で動くブリッジ。端末側の状態（デバイストークン）を持つので再初期化しても同じものを使う。
        private static readonly LinkUIBridge uiBridge = new LinkUIDummyBridge();
        private static readonly LinkAuthBridge authBridge = new LinkAuthDummyBridge();
        private static readonly LinkPurchaseBridge purchaseBridge = new LinkPurchaseStoreBridge();
        private static readonly LinkDeepLinkBridge deepLinkBridge = new LinkDeepLinkDummyBridge();
        private static readonly LinkEnvironmentBridge envBridge = new LinkEnvironmentDummyBridge();
        private static readonly LinkLoggerBridge loggerBridge = new LinkLoggerDummyBridge();

        private static readonly Queue<Action> postedActions = new Queue<Action>();

        public static LinkWrapper Instance
        {
            get
            {
                if (instance == null)
                {
                    throw new LinkException("LINK is not initialized. Please call LinkSystem.Initialize() first.");
                }
                return instance;
            }
        }

        public LinkAuthWrapper Auth { get; private set; }

        public LinkPurchaseWrapper Purchase { get; private set; }

        public LinkDeepLinkWrapper DeepLink { get; private set; }

        private LinkWrapper(LinkContext context)
        {
            Auth = new LinkAuthWrapper(context);
            Auth.Initialize();
            Purchase = new LinkPurchaseWrapper(context, Auth);
            DeepLink = new LinkDeepLinkWrapper(context);
        }

        /// <summary>
        /// サーバーAPIは Link サーバーへの HTTP（Web API）、ブリッジはこの環境で動くダミーで組み立てる。
        /// </summary>
        internal static void Initialize(LinkConfig config)
        {
            var context = LinkContext.Create(
                config, new LinkAuthWebAPI(config), new LinkPurchaseWebAPI(config),
                uiBridge, authBridge, purchaseBridge, deepLinkBridge, envBridge, loggerBridge);
            instance = new LinkWrapper(context);
            // PostAction された処理を毎フレーム流すオブジェクト
            _ = LinkSystemObject.Instance;
        }

        /// <summary>
        /// ブリッジ（別スレッドのこともある）から、メインスレッドで実行する処理を渡す。
        /// </summary>
        public void PostAction(Action action)
        {
            lock (postedActions)
            {
                postedActions.Enqueue(action);
            }
        }

        internal static void RunPostedActions()
        {
            while (true)
            {
                Action action;
                lock (postedActions)
                {
                    if (postedActions.Count == 0)
                    {
                        return;
                    }
                    action = postedActions.Dequeue();
                }
                action();
            }
        }
    }
}

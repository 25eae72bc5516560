/*
 * Accepts deep links on Android through a static Java class, optionally registering a C# proxy
 * that the Java side calls with the URL. The proxy does not run the user callback itself but hands
 * it to LinkWrapper.Instance.PostAction, which decides when it runs.
 */
using UnityEngine;

namespace QuateMex.Impl
{
    public class LinkDeepLinkAndroidBridge : LinkDeepLinkBridge
    {
        private static AndroidJavaClass linkDeepLinkClass;

        public static AndroidJavaClass LinkDeepLinkClass
        {
            get
            {
                if (linkDeepLinkClass == null)
                {
                    // The Java class handle is static, so it is created once and shared by all
                    // bridge instances.
                    linkDeepLinkClass = new AndroidJavaClass("com.aiming.link.deeplink.QuateMexDeepLink");
                }
                return linkDeepLinkClass;
            }
        }

        private class AcceptUrlProxy : AndroidJavaProxy
        {
            private AcceptDeepLinkCallback callback;

            public AcceptUrlProxy(AcceptDeepLinkCallback callback) : base("com.aiming.link.deeplink.QuateMexDeepLink$AcceptUrlCallback")
            {
                this.callback = callback;
            }

            /// <summary>
            /// Only onUrl is handled; other method names are ignored and null is returned to Java.
            /// </summary>
            public override AndroidJavaObject Invoke(string methodName, object[] javaArgs)
            {
                switch (methodName)
                {
                    case "onUrl":
                        // The first argument is cast straight to string, so onUrl expects the URL
                        // as its only argument.
                        onUrl((string)javaArgs[0]);
                        break;
                }
                return null;
            }

            private void onUrl(string url)
            {
                LinkWrapper.Instance.PostAction(() =>
                {
                    callback(DeepLinkKind.Url, url);
                });
            }
        }

        public override void AcceptDeepLink()
        {
            // Passes false with no proxy; the overload below passes true together with a proxy
            // that delivers the URL.
            LinkDeepLinkClass.CallStatic("acceptUrl", false, null);
        }

        public override void AcceptDeepLink(AcceptDeepLinkCallback callback)
        {
            LinkDeepLinkClass.CallStatic("acceptUrl", true, new AcceptUrlProxy(callback));
        }
    }
}

/*
 * Android UI bridge that shows alert and confirm dialogs through a Java UI bridge object. Each
 * call passes the current activity and a proxy. When the user answers, the proxy defers the C#
 * callback through LinkWrapper.Instance.PostAction.
 */
using UnityEngine;

namespace QuateMex.Impl
{
    /// <summary>
    /// Androidプラットフォーム用のLINK Commonブリッジ
    /// </summary>
    public class LinkUIAndroidBridge : LinkUIBridge
    {
        private AndroidJavaObject linkUIBridge = null;

        public LinkUIAndroidBridge() { }

        /// <summary> Java では com.solleren.link.common.service.QuateMexUIBridge オブジェクト </summary>
        public AndroidJavaObject LinkUIBridge
        {
            get {
                // Created once through the static createInstance and cached. Unlike the purchase
                // bridge, it is not registered with the activity.
                if (this.linkUIBridge == null)
                {
                    this.linkUIBridge = new AndroidJavaClass("com.solleren.link.common.service.QuateMexUIBridge")
                        .CallStatic<AndroidJavaObject>("createInstance");
                }
                return this.linkUIBridge;
            }
        }

        public override void ShowAlertDialog(string title, string message, ShowAlertDialogCallback callback)
        {
            // The callback takes no arguments and runs only when Java reports onConfirm.
            LinkUIBridge.Call("showAlertDialog",
                    AndroidJavaUtil.CurrentActivity(), title, message, new ShowAlertDialogCallbackBridge(callback));
        }

        public override void ShowConfirmDialog(string title, string message, string yes, string no, int alertTextColor, ShowConfirmDialogCallback callback)
        {
            // alertTextColor is forwarded as a plain int without conversion. The answer comes back
            // as true for yes and false for no.
            LinkUIBridge.Call("showConfirmDialog",
                AndroidJavaUtil.CurrentActivity(), title, message, yes, no, alertTextColor, new ShowConfirmDialogCallbackBridge(callback));
        }

        /// <summary>
        /// Proxy implementing the Java ShowAlertDialogCallback interface named in the base
        /// constructor call.
        /// </summary>
        private class ShowAlertDialogCallbackBridge : AndroidJavaProxy
        {
            private ShowAlertDialogCallback callback;

            public ShowAlertDialogCallbackBridge(ShowAlertDialogCallback callback) : base("com.solleren.link.common.service.QuateMexUIBridge$ShowAlertDialogCallback")
            {
                this.callback = callback;
            }

            /// <summary>
            /// Any other method name is ignored, and null is returned to Java.
            /// </summary>
            public override AndroidJavaObject Invoke(string methodName, object[] javaArgs)
            {
                switch (methodName)
                {
                    case "onConfirm":
                        onConfirm();
                        break;
                }
                return null;
            }

            private void onConfirm()
            {
                // The callback is posted rather than invoked on the Java calling thread.
                LinkWrapper.Instance.PostAction(() =>
                {
                    this.callback();
                });
            }
        }

        /// <summary>
        /// Proxy implementing the Java ShowConfirmDialogCallback interface named in the base
        /// constructor call.
        /// </summary>
        private class ShowConfirmDialogCallbackBridge : AndroidJavaProxy
        {
            private ShowConfirmDialogCallback callback;

            public ShowConfirmDialogCallbackBridge(ShowConfirmDialogCallback callback) : base("com.solleren.link.common.service.QuateMexUIBridge$ShowConfirmDialogCallback")
            {
                this.callback = callback;
            }

            /// <summary>
            /// onYes maps to true and onNo to false; other method names are ignored.
            /// </summary>
            public override AndroidJavaObject Invoke(string methodName, object[] javaArgs)
            {
                switch (methodName)
                {
                    case "onYes":
                        onYes();
                        break;
                    case "onNo":
                        this.onNo();
                        break;
                }
                return null;
            }
            private void onYes() {
                LinkWrapper.Instance.PostAction(() => {
                    this.callback(true);
                });
            }

            private void onNo()
            {
                LinkWrapper.Instance.PostAction(() => {
                    this.callback(false);
                });
            }
        }
    }
}

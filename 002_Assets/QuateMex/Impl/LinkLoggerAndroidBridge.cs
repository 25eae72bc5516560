/*
 * Android logger bridge that writes messages to the Android log. On request it also registers a
 * Java proxy so log lines from Java reach LinkSystem.InvokeLogListeners. Both Java class handles
 * are created lazily on first use. The proxy overrides hashCode and equals to give the Java side a
 * usable identity for it.
 */
using UnityEngine;

namespace QuateMex.Impl
{
    public class LinkLoggerAndroidBridge : LinkLoggerBridge
    {
        private AndroidJavaClass androidLogClass;
        private AndroidJavaClass linkTopLevelClass;
        private AndroidLogListener androidLogListener;
        public LinkLoggerAndroidBridge()
        {
        }
        public override bool NativeLogListenerEnabled
        {
            get
            {
                return androidLogListener != null;
            }
            set
            {
                if (this.linkTopLevelClass == null)
                {
                    this.linkTopLevelClass = new AndroidJavaClass("com.solleren.link.QuateMex");
                }
                // Only changes of state reach Java. Enabling twice registers one listener, and
                // disabling with none registered does nothing.
                if (value && this.androidLogListener == null)
                {
                    this.androidLogListener = new AndroidLogListener();
                    this.linkTopLevelClass.CallStatic("registerLogListener", this.androidLogListener);
                }
                else if (!value && this.androidLogListener != null)
                {
                    this.linkTopLevelClass.CallStatic("unregisterLogListener", this.androidLogListener);
                    // Dropped after unregistering so that the getter reports false.
                    this.androidLogListener = null;
                }
            }
        }

        public override void NativeLog(string message)
        {
            if (this.androidLogClass == null)
            {
                this.androidLogClass = new AndroidJavaClass("android.util.Log"); // android.util.Log
            }
            // Logs at info level under the fixed tag "LinkWrapper". The int returned by Log.i is
            // ignored.
            this.androidLogClass.CallStatic<int>("i", "LinkWrapper", message); // android.util.Log.i
        }

        /* この中の、ごく少数のメソッドは、Unityのメインスレッド以外から呼ばれうるという前提で実装します。*/
        private class AndroidLogListener : AndroidJavaProxy
        {
            private static bool thatWasMe = false;

            public AndroidLogListener() : base("com.solleren.link.QuateMex$LogListener") { }

            public void onLog(string tag, string message)
            {
                // Runs on whatever thread Java calls from and joins tag and message, so tag "A"
                // with message "b" becomes "[A] b".
                LinkSystem.InvokeLogListeners("[" + tag + "] " + message);
            }

            public override int hashCode()
            {
                thatWasMe = true; // Javaは、equals()を呼ぶ前に必ずhashCode()を呼び出します。
                return base.GetHashCode();
            }

            public override bool equals(AndroidJavaObject other)
            {
                // Resets the shared flag, then asks the other object for its hash. The flag turns
                // true only if that call lands in an AndroidLogListener's hashCode, so equality
                // requires both that and a matching hash.
                thatWasMe = false;
                int otherHash = other.Call<int>("hashCode");
                return thatWasMe && otherHash == base.GetHashCode();
            }
        }
    }
}

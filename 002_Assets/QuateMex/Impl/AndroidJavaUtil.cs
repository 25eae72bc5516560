/*
 * Static Android interop helpers: build a LinkBridgeResult from a Java error-code object and a
 * detail string, and fetch the current Unity activity.
 */
using UnityEngine;

namespace QuateMex.Impl
{
    internal class AndroidJavaUtil
    {
        private static AndroidJavaClass unityPlayer;

        public static LinkBridgeResult BuildLinkBridgeResult(object errorCode, object errorDetail)
        {
            return LinkBridgeResult.Build(
                ((AndroidJavaObject)errorCode).Call<string>("getCode"),
                (string)errorDetail);
        }

        public static AndroidJavaObject CurrentActivity()
        {
            // The UnityPlayer class handle is created on first use and reused by every later call.
            if (unityPlayer == null)
            {
                unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            }
            return unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }
    }
}

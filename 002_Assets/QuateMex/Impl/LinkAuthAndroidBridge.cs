/*
 * Implements the auth bridge on Android by delegating to a Java bridge object, created by a static
 * factory on first use. The device-id and device-token calls each pass the current activity and
 * rethrow any exception as LinkInternalException, so callers only need to catch that one type.
 */
using UnityEngine;
using System;

namespace QuateMex.Impl
{
    public class LinkAuthAndroidBridge : LinkAuthBridge
    {
        private AndroidJavaClass linkConfigClass;
        private AndroidJavaObject linkAuthBridge;

        private AndroidJavaObject LinkAuthBridge
        {
            get
            {
                // Created through the Java createInstance factory on first access and cached for
                // the life of this bridge instance.
                if (linkAuthBridge == null)
                {
                    linkAuthBridge = new AndroidJavaClass("com.aiming.link.auth.service.QuateMexAuthBridge").CallStatic<AndroidJavaObject>("createInstance");
                }
                return linkAuthBridge;
            }
        }

        public override void Initialize(LinkConfig linkConfig)
        {
            // Passes only the access token; unlike the calls below, a failure here propagates
            // without being wrapped.
            LinkAuthBridge.Call("initialize", linkConfig.LinkAccessToken);
        }

        public override string GetIdfv()
        {
            try
            {
                return LinkAuthBridge.Call<string>("getIdfv", AndroidJavaUtil.CurrentActivity());
            }
            catch (Exception e)
            {
                throw new LinkInternalException(e);
            }
        }

        public override string GetLinkDeviceToken()
        {
            try
            {
                return LinkAuthBridge.Call<string>("getLinkAuthToken", AndroidJavaUtil.CurrentActivity());
            }
            catch (Exception e)
            {
                throw new LinkInternalException(e);
            }
        }

        public override void SetLinkDeviceToken(string linkDeviceToken)
        {
            try
            {
                LinkAuthBridge.Call("setLinkAuthToken", AndroidJavaUtil.CurrentActivity(), linkDeviceToken);
            }
            catch (Exception e)
            {
                throw new LinkInternalException(e);
            }
        }
    }
}

/*
 * Exposes deep-link handling as a static facade. Each call forwards to the deep-link wrapper held
 * by `LinkWrapper.Instance`. The overloads that take a callback throw `ArgumentException` on null
 * before anything is forwarded; the parameterless overloads forward with no callback.
 */
using QuateMex.Impl;
using UnityEngine;

namespace QuateMex
{
    public static class LinkDeepLink
    {
        public enum TokenKind
        {
            RestoreToken,
        }

        public delegate void AcceptUrlCallback(string url);
        public delegate void AcceptLinkTokenCallback(TokenKind kind, string token);

        private static LinkDeepLinkWrapper Impl
        {
            // Resolved from the singleton on every call rather than cached.
            get { return LinkWrapper.Instance.DeepLink; }
        }

        /// <summary>
        /// Forwards with no callback, so no delegate receives the result from this overload.
        /// </summary>
        public static void AcceptUrl()
        {
            Impl.AcceptUrl();
        }

        public static void AcceptUrl(AcceptUrlCallback callback)
        {
            if (callback == null)
            {
                throw new System.ArgumentException("Callback must not be null.");
            }

            Impl.AcceptUrl(callback);
        }

        public static void AcceptLinkToken()
        {
            Impl.AcceptLinkToken();
        }

        public static void AcceptLinkToken(AcceptLinkTokenCallback callback)
        {
            if (callback == null)
            {
                throw new System.ArgumentException("Callback must not be null.");
            }

            Impl.AcceptLinkToken(callback);
        }
    }
}

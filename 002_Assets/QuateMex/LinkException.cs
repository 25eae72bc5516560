/*
 * Defines the library's exception types. Each construction writes its message to `LinkSystem.Log`,
 * so an exception is logged even if it is never thrown. The wrapping variant builds its message
 * from the cause's message and keeps the cause as the inner exception.
 */
using System;

namespace QuateMex
{
    public class LinkException : Exception
    {
        public LinkException(string message) : base(message)
        {
            LinkSystem.Log(message);
        }

        /// <summary>
        /// For a cause whose message is "x", `Message` becomes "Exception: x" and `InnerException`
        /// is the cause.
        /// </summary>
        protected LinkException(Exception cause) : base($"Exception: {cause.Message}", cause)
        {
            LinkSystem.Log(Message);
        }
    }

    public class LinkInternalException : LinkException
    {
        public LinkInternalException(Exception cause) : base(cause)
        {
        }
    }

    public class LinkSessionTokenNotFoundException : LinkException
    {
        public LinkSessionTokenNotFoundException()
            : base("Link session token is required. Please call LinkAuth.LoginToLinkServer() first.")
        {
        }
    }

    public class LinkPurchaseNotInitializedException : LinkException
    {
        public LinkPurchaseNotInitializedException()
            : base("LINK Purchase is not initialized. Please call LinkPurchase.Initialize() first.")
        {
        }
    }
}

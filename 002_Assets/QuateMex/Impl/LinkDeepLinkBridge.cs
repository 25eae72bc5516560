/*
 * Abstract deep link bridge. One overload installs a callback, and the parameterless overload is
 * what the wrapper calls to stop delivery.
 */
namespace QuateMex.Impl
{
    public abstract class LinkDeepLinkBridge
    {
        public abstract void AcceptDeepLink();
        public abstract void AcceptDeepLink(AcceptDeepLinkCallback callback);

        public delegate void AcceptDeepLinkCallback(DeepLinkKind kind, string url);

        public enum DeepLinkKind
        {
            Url = 0,
        }
    }
}

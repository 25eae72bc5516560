/*
 * Deep link bridge whose two overloads do nothing, so no callback is ever invoked.
 */
namespace QuateMex.Impl
{
    public class LinkDeepLinkDummyBridge : LinkDeepLinkBridge
    {
        public LinkDeepLinkDummyBridge() { }

        public override void AcceptDeepLink() { }

        public override void AcceptDeepLink(AcceptDeepLinkCallback callback) { }
    }
}

/*
 * Result of a native bridge call, holding a LinkBridgeErrorCode and a free-text detail. Build
 * turns an error name from native code into an enum value and falls back to UNKNOWN. ToLinkResult
 * converts to the general result type.
 */
namespace QuateMex.Impl
{
    public class LinkBridgeResult : LinkResultBase<LinkBridgeErrorCode>
    {
        string detail;

        public LinkBridgeResult(LinkBridgeErrorCode code, string detail) : base(code, null)
        {
            this.detail = detail;
        }

        public override string Detail
        {
            get
            {
                return this.detail;
            }
        }

        public static LinkBridgeResult Success() { return new LinkBridgeResult(LinkBridgeErrorCode.SUCCESS, null); }

        public static LinkBridgeResult NotImplemented() { return new LinkBridgeResult(LinkBridgeErrorCode.NOT_IMPLEMENTED, "not implemented"); }

        /// <summary>
        /// A null name means success. Otherwise slashes become underscores and the text is
        /// upper-cased before parsing, so "store/not_ready" would be looked up as STORE_NOT_READY.
        /// A name with no matching member makes Enum.Parse throw ArgumentException, which is logged
        /// and yields UNKNOWN with the detail kept.
        /// </summary>
        public static LinkBridgeResult Build(string name, string detail = null)
        {
            if (name == null)
            {
                return LinkBridgeResult.Success();
            }
            LinkBridgeErrorCode code;
            try
            {
                name = name.Replace('/', '_').ToUpper();
                code = (LinkBridgeErrorCode)System.Enum.Parse(typeof(LinkBridgeErrorCode), name);
            }
            catch (System.ArgumentException)
            {
                LinkSystem.Log(string.Format("LinkBridge native error: {0} detail: {1}", name, detail));
                code = LinkBridgeErrorCode.UNKNOWN;
            }
            return new LinkBridgeResult(code, detail);
        }

        public override string ToString()
        {
            if (IsSuccess)
            {
                return "[LinkBridgeResult success]";
            }
            else
            {
                return string.Format("[LinkBridgeResult {0} {1}]", Code, Detail);
            }
        }

        public LinkResult ToLinkResult()
        {
            // A failure passes this object itself to LinkResult.Failure.
            return IsSuccess ? LinkResult.Success() : LinkResult.Failure(this);
        }
    }
}

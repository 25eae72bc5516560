/*
 * Holds the outcome of one Link API call: an error code, the error name as received, a detail
 * message and optional purchase restrictions. Build turns a server error name into the enum value.
 * ToLinkResult converts this API-level result into the more general LinkResult.
 */
using System;

namespace QuateMex.Impl {
    public class LinkAPIResult : LinkResultBase<LinkAPIErrorCode> {
        readonly string detail;
        public readonly string Name;
        public readonly PurchaseRestriction Restrictions;

        public LinkAPIResult(LinkAPIErrorCode code, string detail, PurchaseRestriction restrictions = null) : this(code.ToString(), code, detail, restrictions) {
        }

        /// <summary>
        /// Name keeps the string exactly as it was passed in. When Build falls back to UNKNOWN, the
        /// original error text is still available from it.
        /// </summary>
        private LinkAPIResult(string name, LinkAPIErrorCode code, string detail, PurchaseRestriction restrictions) : base(code, null) {
            this.Name = name;
            this.detail = detail;
            this.Restrictions = restrictions;
        }

        public override string Detail {
            get {
                return this.detail;
            }
        }
        public static LinkAPIResult Success() {
            return new LinkAPIResult(LinkAPIErrorCode.SUCCESS, null);
        }
        /// <summary>
        /// Normalizes the name before parsing, so "a/b" becomes "A_B"; the result must then match
        /// an enum member name, since this Enum.Parse call is case-sensitive. A name that matches
        /// nothing is logged and mapped to UNKNOWN.
        /// </summary>
        public static LinkAPIResult Build(string errorName, string detail, PurchaseRestriction restrictions=null) {
            LinkAPIErrorCode code;
            var name = errorName;
            try {
                name = name.Replace('/', '_').ToUpper();
                code = (LinkAPIErrorCode)Enum.Parse(typeof(LinkAPIErrorCode), name);
            } catch (ArgumentException) {
                LinkSystem.Log(string.Format("Link API unknown error: {0} detail: {1}", name, detail));
                code = LinkAPIErrorCode.UNKNOWN;
            }
            return new LinkAPIResult(errorName, code, detail, restrictions);
        }
        /// <summary>
        /// Only SUCCESS and UNAUTHORIZED_CLIENT get their own LinkResult forms. Every other code,
        /// including UNKNOWN, becomes a failure that wraps this result.
        /// </summary>
        public LinkResult ToLinkResult() {
            switch(this.Code) {
                case LinkAPIErrorCode.SUCCESS: return LinkResult.Success();
                case LinkAPIErrorCode.UNAUTHORIZED_CLIENT: return new LinkResult(LinkResultCode.UnauthorizedClient, this);
                default: return LinkResult.Failure(this);
            }
        }
    }
}

/*
 * Defines typed result classes, each pairing a code enum with an optional cause through
 * `LinkResultBase`. The static factories cover common outcomes: success carries a null cause, and
 * failure carries the given cause.
 */
using QuateMex;

namespace QuateMex
{
    public class LinkResult : LinkResultBase<LinkResultCode>
    {
        public LinkResult(LinkResultCode code, LinkResultBase cause) : base(code, cause)
        {
        }

        public static LinkResult Success()
        {
            return new LinkResult(LinkResultCode.Success, null);
        }

        /// <summary>
        /// The cause is kept, so the failure can be traced back to the result that produced it.
        /// </summary>
        public static LinkResult Failure(LinkResultBase cause)
        {
            return new LinkResult(LinkResultCode.Failure, cause);
        }
    }
}

namespace QuateMex
{
    public class LinkUIResult : LinkResultBase<LinkUIResultCode>
    {
        public LinkUIResult(LinkUIResultCode code, LinkResultBase cause) : base(code, cause)
        {
        }

        /// <summary>
        /// Converts any result by its success state. A successful cause becomes `Success` and
        /// everything else becomes `Failure`, and the original is kept as the cause.
        /// </summary>
        public LinkUIResult(LinkResultBase result)
            : base(result.IsSuccess ? LinkUIResultCode.Success : LinkUIResultCode.Failure, result)
        {
        }

        public static LinkUIResult Success()
        {
            return new LinkUIResult(LinkUIResultCode.Success, null);
        }

        public static LinkUIResult Failure(LinkResultBase cause)
        {
            return new LinkUIResult(LinkUIResultCode.Failure, cause);
        }

        /// <summary>
        /// The cause is optional and defaults to null.
        /// </summary>
        public static LinkUIResult UserCanceled(LinkResultBase cause = null)
        {
            return new LinkUIResult(LinkUIResultCode.UserCanceled, cause);
        }
    }
}


namespace QuateMex
{
    public class LinkLoginResult : LinkResultBase<LinkLoginResultCode>
    {
        public LinkLoginResult(LinkLoginResultCode code, LinkResultBase cause) : base(code, cause)
        {
        }

        /// <summary>
        /// Success carries no cause.
        /// </summary>
        public static LinkLoginResult Success()
        {
            return new LinkLoginResult(LinkLoginResultCode.Success, null);
        }
    }

    public class LinkEmailBackupResult : LinkResultBase<LinkEmailBackupResultCode>
    {
        public LinkEmailBackupResult(LinkEmailBackupResultCode code, LinkResultBase cause) : base(code, cause)
        {
        }

        /// <summary>
        /// Success carries no cause.
        /// </summary>
        public static LinkEmailBackupResult Success()
        {
            return new LinkEmailBackupResult(LinkEmailBackupResultCode.Success, null);
        }
    }

}

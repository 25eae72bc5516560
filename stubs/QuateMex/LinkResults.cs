// Stands in for the QuateMex SDK core: the result types of sign-in restore, backups and purchase.
namespace QuateMex
{
    public class LinkRestoreAccountResult : LinkResultBase<LinkRestoreAccountResultCode>
    {
        public LinkRestoreAccountResult(LinkRestoreAccountResultCode code, LinkResultBase cause) : base(code, cause)
        {
        }
    }

    public class LinkPasswordBackupResult : LinkResultBase<LinkPasswordBackupResultCode>
    {
        public LinkPasswordBackupResult(LinkPasswordBackupResultCode code, LinkResultBase cause) : base(code, cause)
        {
        }
    }

    public class LinkPurchaseSettingAvailableResult : LinkResultBase<LinkPurchaseSettingAvailableResultCode>
    {
        public LinkPurchaseSettingAvailableResult(LinkPurchaseSettingAvailableResultCode code, LinkResultBase cause) : base(code, cause)
        {
        }

        public static LinkPurchaseSettingAvailableResult Success()
        {
            return new LinkPurchaseSettingAvailableResult(LinkPurchaseSettingAvailableResultCode.Success, null);
        }
    }

    public class LinkPurchaseAgeAvailableResult : LinkResultBase<LinkPurchaseAgeAvailableResultCode>
    {
        public LinkPurchaseAgeAvailableResult(LinkPurchaseAgeAvailableResultCode code, LinkResultBase cause) : base(code, cause)
        {
        }
    }

    public class LinkPurchaseResult : LinkResultBase<LinkPurchaseResultCode>
    {
        public LinkPurchaseResult(LinkPurchaseResultCode code, LinkResultBase cause) : base(code, cause)
        {
        }

        public static LinkPurchaseResult Success()
        {
            return new LinkPurchaseResult(LinkPurchaseResultCode.Success, null);
        }
    }
}

// Stands in for the QuateMex SDK core: the result code enums (Success is 0 in each).
namespace QuateMex
{
    public enum LinkResultCode
    {
        Success,
        Failure,
        UnauthorizedClient,
    }

    public enum LinkUIResultCode
    {
        Success,
        Failure,
        UserCanceled,
    }

    public enum LinkLoginResultCode
    {
        Success,
        Failure,
        UnauthorizedClient,
        DeviceRevoked,
    }

    public enum LinkRestoreAccountResultCode
    {
        Success,
        Failure,
        Invalid,
    }

    public enum LinkEmailBackupResultCode
    {
        Success,
        Failure,
    }

    public enum LinkPasswordBackupResultCode
    {
        Success,
        Failure,
        InvalidUserPasswordFormat,
    }

    public enum LinkPurchaseSettingAvailableResultCode
    {
        Success,
        Failure,
        ServerDisabled,
    }

    public enum LinkPurchaseAgeAvailableResultCode
    {
        Success,
        Failure,
        Unregistered,
    }

    public enum LinkPurchaseResultCode
    {
        Success,
        Failure,
        UnauthorizedClient,
        NotFound,
        PurchaseDisabled,
        IssueOrderFailed,
        BirthDateNotRegistered,
        PurchaseLimitExceeded,
        UserCanceled,
        MultipleBuyRequestRefused,
        LaunchStorePurchaseFailed,
        LaunchStoreRestoreFailed,
        SendReceiptFailed,
        IncorrectReceipt,
        DeliverFailed,
        ConsumeFailed,
        ProcessConflicted,
    }
}

namespace QuateMex.Impl
{
    // Link サーバーのエラー名（"error" の値の '/' を '_' にして大文字にしたもの）
    public enum LinkAPIErrorCode
    {
        SUCCESS,
        NETWORK,
        INTERNAL_SERVER_ERROR,
        UNAUTHORIZED_CLIENT,
        INVALID_REQUEST,
        INVALID_GRANT,
        NOT_FOUND,
        RETRY_LIMIT_EXCEEDED,
        PURCHASE_DISABLED,
        PURCHASE_BIRTH_DATE_NOT_REGISTERED,
        PURCHASE_LIMIT_EXCEEDED,
        PURCHASE_INCORRECT,
        PURCHASE_EMPTY_IN_APP_RECEIPT,
        PURCHASE_ALREADY_JUDGED,
        PURCHASE_DELIVER_FAILED,
        UNKNOWN,
    }
}

/*
 * Runs one store purchase as a chain of asynchronous steps, each started from the previous step's
 * callback. The chain asks the server for an order id, opens the platform store purchase, sends
 * the receipt to the server, consumes the store transaction, and then reports to the caller. The
 * `delivery` field carries the transaction from the store step to the receipt and consume steps.
 * Any failure ends the chain through `Fail`, which reports empty values and finishes the process
 * with the parent. The success path finishes it in `CleanupProcess`.
 */
namespace QuateMex.Impl.Payment
{
    public class BuyProcess : Process
    {
        private readonly string productId;
        private readonly string gameInfo;
        private readonly string worldName;

        /// <summary>
        /// Created once an order id is issued. It can be replaced by the bridge's resume-delivery
        /// event while the store purchase is open. The receipt and consume steps both read this
        /// field.
        /// </summary>
        private Delivery delivery;

        /// <summary>
        /// Receives exactly one report per run: from `Fail`, from `CleanupProcess`, or from
        /// `Conflicted`.
        /// </summary>
        private readonly LinkPurchase.BuyProductCallback callback;

        public BuyProcess(
            LinkPurchaseService parent,
            string productId, string gameInfo, string worldName,
            LinkPurchase.BuyProductCallback callback
        ) : base(parent)
        {
            this.productId = productId;
            this.gameInfo = gameInfo;
            this.worldName = worldName;
            this.callback = callback;
        }

        public override void Start()
        {
            IssueLinkOrderId();
        }

        public override void Conflicted()
        {
            // Reports the conflict with empty values. Unlike `Fail`, it does not call
            // `parent.FinishProcess`.
            callback(new LinkPurchaseResult(LinkPurchaseResultCode.ProcessConflicted, null),
                     null, null, null, 0, null, false, null);
        }

        private void Fail(LinkPurchaseResult result, PurchaseRestriction restrictions = null)
        {
            LinkSystem.Log($"BuyProcess failed. result: {result}");
            // Every failure passes a null product id, zero points and `isAlreadyDelivered` false.
            // Only the purchase-limit case also passes restrictions.
            callback(result, null, null, null, 0, null, false, restrictions);

            parent.FinishProcess();
        }

        private void IssueLinkOrderId()
        {
            LinkSystem.Log("BuyProcess.IssueLinkOrderId");

            // The store type is read once and reused. It is sent with the order request and stored
            // in the `Delivery`, so both refer to the same store.
            var storeType = bridge.GetStoreType();

            api.IssuePurchaseOrder(
                LinkSessionToken, gameInfo, productId, worldName,
                storeType, (apiResult, linkOrderId) =>
                {
                    LinkSystem.Log($"BuyProcess.IssueLinkOrderId result: {apiResult.ToString()}");

                    switch (apiResult.Code)
                    {
                        case LinkAPIErrorCode.SUCCESS:
                            OnIssueLinkOrderId(linkOrderId, storeType);
                            break;
                        case LinkAPIErrorCode.UNAUTHORIZED_CLIENT:
                            Fail(new LinkPurchaseResult(LinkPurchaseResultCode.UnauthorizedClient, apiResult));
                            break;
                        case LinkAPIErrorCode.NOT_FOUND:
                            Fail(new LinkPurchaseResult(LinkPurchaseResultCode.NotFound, apiResult));
                            break;
                        case LinkAPIErrorCode.PURCHASE_DISABLED:
                            Fail(new LinkPurchaseResult(LinkPurchaseResultCode.PurchaseDisabled, apiResult));
                            break;
                        // A retry-limit response is reported as an order-issue failure, not as a
                        // generic failure.
                        case LinkAPIErrorCode.RETRY_LIMIT_EXCEEDED:
                            Fail(new LinkPurchaseResult(LinkPurchaseResultCode.IssueOrderFailed, apiResult));
                            break;
                        case LinkAPIErrorCode.PURCHASE_BIRTH_DATE_NOT_REGISTERED:
                            Fail(
                                new LinkPurchaseResult(LinkPurchaseResultCode.BirthDateNotRegistered, apiResult)
                            );
                            break;
                        case LinkAPIErrorCode.PURCHASE_LIMIT_EXCEEDED:
                            Fail(
                                new LinkPurchaseResult(LinkPurchaseResultCode.PurchaseLimitExceeded, apiResult),
                                apiResult.Restrictions
                            );
                            break;
                        default:
                            Fail(new LinkPurchaseResult(LinkPurchaseResultCode.Failure, apiResult));
                            break;
                    }
                }
            );
        }

        private void OnIssueLinkOrderId(string linkOrderId, string storeType)
        {
            // A success response without an id is still treated as a failure. Continuing would
            // build a `Delivery` with no order id to send or consume.
            if (string.IsNullOrEmpty(linkOrderId))
            {
                Fail(new LinkPurchaseResult(LinkPurchaseResultCode.IssueOrderFailed, null));
                return;
            }

            delivery = new Delivery(linkOrderId, productId, storeType);

            LinkSystem.Log("link_order_id = " + linkOrderId);

            LaunchStorePurchase(linkOrderId, storeType);
        }

        private void LaunchStorePurchase(string linkOrderId, string storeType)
        {
            LinkSystem.Log("BuyProcess.LaunchStorePurchase");

            // While the store dialog is open, the bridge may hand over a delivery, and this
            // listener overwrites the `delivery` field with it. The receipt step then sends
            // whatever delivery arrived last.
            LinkPurchaseBridge.OnResumeDeliveryListener onResumeDelivery = (delivery) => this.delivery = delivery;
            bridge.OnResumeDelivery += onResumeDelivery;

            bridge.StorePurchase(linkOrderId, productId, (result) =>
            {
                // The listener is detached before the result is examined, so later resume events
                // can no longer change `delivery` for this process.
                bridge.OnResumeDelivery -= onResumeDelivery;

                LinkSystem.Log($"BuyProcess.LaunchStorePurchase result: {result.ToString()}");

                switch (result.Code)
                {
                    case LinkBridgeErrorCode.SUCCESS:
                        SyncStoreUser();
                        break;
                    case LinkBridgeErrorCode.GOOGLE_PLAY_PURCHASE_USER_CANCELED:
                    case LinkBridgeErrorCode.APP_STORE_PURCHASE_USER_CANCELED:
                        Fail(new LinkPurchaseResult(LinkPurchaseResultCode.UserCanceled, result));
                        break;
                    case LinkBridgeErrorCode.GOOGLE_PLAY_MULTIPLE_BUY_REQUEST_REFUSED:
                    case LinkBridgeErrorCode.APP_STORE_MULTIPLE_BUY_REQUEST_REFUSED:
                        Fail(new LinkPurchaseResult(LinkPurchaseResultCode.MultipleBuyRequestRefused, result));
                        break;
                    default:
                        Fail(new LinkPurchaseResult(LinkPurchaseResultCode.LaunchStorePurchaseFailed, result));
                        break;
                }
            }
            );
        }

        private void SyncStoreUser()
        {
            SendReceiptToLinkServer();
        }

        private void SendReceiptToLinkServer()
        {
            LinkSystem.Log("BuyProcess.SendReceiptToLinkServer");

            // Only `Success` and `DeliverFailed` go on to consume the store transaction.
            // `DeliverFailed` drops the delivery result, so the caller gets the product id but
            // zero points and no balance.
            SendToLinkServer(delivery, (purchaseResult, deliverResult) =>
            {
                switch (purchaseResult.Code)
                {
                    case LinkPurchaseResultCode.Success:
                        ConfirmTransaction(purchaseResult, deliverResult);
                        break;
                    case LinkPurchaseResultCode.DeliverFailed:
                        ConfirmTransaction(purchaseResult, null);
                        break;
                    default:
                        Fail(purchaseResult);
                        break;
                }
            });
        }

        private void ConfirmTransaction(LinkPurchaseResult purchaseResult, DeliverResult deliverResult)
        {
            LinkSystem.Log("BuyProcess.ConfirmTransactions");

            bridge.StoreConsume(delivery, (result) =>
            {
                LinkSystem.Log($"BuyProcess.ConfirmTransactions result: {result.ToString()}");

                // A consume failure replaces the result code, but `deliverResult` is kept. The
                // caller can then see `ConsumeFailed` together with points that the server already
                // delivered.
                if (!result.IsSuccess)
                {
                    purchaseResult = new LinkPurchaseResult(LinkPurchaseResultCode.ConsumeFailed, result);
                }

                CleanupProcess(purchaseResult, deliverResult);
            });
        }

        private void CleanupProcess(LinkPurchaseResult purchaseResult, DeliverResult deliverResult)
        {
            LinkSystem.Log("BuyProcess.CleanupProcess");

            // Here the parent is finished before the callback runs; in `Fail` the callback runs
            // first.
            parent.FinishProcess();

            if (deliverResult == null)
            {
                callback(purchaseResult, productId, null, null, 0, null, false, null);
            }
            else
            {
                callback(purchaseResult, productId, deliverResult.GameInfo, deliverResult.WorldName,
                         deliverResult.Points.Points, deliverResult.Balance,
                         (deliverResult.Code == DeliverResultCode.Ok),
                         null);
            }
        }
    }
}

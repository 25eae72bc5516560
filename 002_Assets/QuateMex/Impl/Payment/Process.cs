/*
 * Provides the shared base for purchase processes: access to the parent service's API, bridge and
 * session token, and `SendToLinkServer`. `SendToLinkServer` posts a delivery's receipt to the
 * server and turns the reply into a `LinkPurchaseResult`. Subclasses implement `Start` to begin
 * their chain and `Conflicted` to report that they could not run.
 */
namespace QuateMex.Impl.Payment
{
    public abstract class Process
    {
        protected readonly LinkPurchaseService parent;

        public abstract void Start();
        public abstract void Conflicted();

        public Process(LinkPurchaseService parent)
        {
            this.parent = parent;
        }

        protected LinkPurchaseAPI api
        {
            // Read through the parent on each access rather than stored, so the process always
            // uses the parent's current instance.
            get { return parent.API; }
        }

        protected LinkPurchaseBridge bridge
        {
            get { return parent.Bridge; }
        }

        protected string LinkSessionToken
        {
            // A fresh token is fetched from the parent's auth each time it is read, once per
            // server call.
            get { return parent.Auth.GetLinkSessionToken(); }
        }

        protected delegate void SendToLinkServerCallback(
            LinkPurchaseResult purchaseResult, DeliverResult deliverResult
        );

        /// <summary>
        /// The callback receives a non-null `DeliverResult` only together with `Success`, which
        /// requires an API success and a deliver code of `Created` or `Ok`. Every other outcome
        /// passes null. An API `SUCCESS` with any other deliver code becomes `SendReceiptFailed`.
        /// The `SUCCESS` branch reads `deliverResult.Code`, so the API must supply a delivery
        /// result on success.
        /// </summary>
        protected void SendToLinkServer(Delivery delivery, SendToLinkServerCallback callback)
        {
            api.PurchaseOrder(LinkSessionToken, delivery, (apiResult, deliverResult) =>
            {
                LinkSystem.Log($"Process.SendToLinkServer result: {apiResult.ToString()}");

                switch (apiResult.Code)
                {
                    case LinkAPIErrorCode.SUCCESS:
                        switch (deliverResult.Code)
                        {
                            case DeliverResultCode.Created:
                            case DeliverResultCode.Ok:
                                callback(LinkPurchaseResult.Success(), deliverResult);
                                break;
                            default:
                                callback(new LinkPurchaseResult(
                                                LinkPurchaseResultCode.SendReceiptFailed, apiResult
                                            ), null);
                                return;
                        }
                        break;
                    case LinkAPIErrorCode.UNAUTHORIZED_CLIENT:
                        callback(new LinkPurchaseResult(
                                        LinkPurchaseResultCode.UnauthorizedClient, apiResult
                                     ), null);
                        break;
                    // The three receipt-rejection codes are all reported as a single
                    // `IncorrectReceipt` code.
                    case LinkAPIErrorCode.PURCHASE_INCORRECT:
                    case LinkAPIErrorCode.PURCHASE_EMPTY_IN_APP_RECEIPT:
                    case LinkAPIErrorCode.PURCHASE_ALREADY_JUDGED:
                        callback(new LinkPurchaseResult(
                                        LinkPurchaseResultCode.IncorrectReceipt, apiResult
                                     ), null);
                        break;
                    case LinkAPIErrorCode.PURCHASE_DISABLED:
                        callback(new LinkPurchaseResult(
                                        LinkPurchaseResultCode.PurchaseDisabled, apiResult
                                     ), null);
                        break;
                    case LinkAPIErrorCode.PURCHASE_DELIVER_FAILED:
                        callback(new LinkPurchaseResult(
                                        LinkPurchaseResultCode.DeliverFailed, apiResult
                                     ), null);
                        break;
                    // `NOT_FOUND` and `RETRY_LIMIT_EXCEEDED` share the default mapping to
                    // `SendReceiptFailed`.
                    case LinkAPIErrorCode.NOT_FOUND:
                    case LinkAPIErrorCode.RETRY_LIMIT_EXCEEDED:
                    default:
                        callback(new LinkPurchaseResult(
                                        LinkPurchaseResultCode.SendReceiptFailed, apiResult
                                     ), null);
                        break;
                }
            });
        }
    }
}

/*
 * Restores unfinished store purchases. A store restore first collects the pending deliveries,
 * skipping duplicates. Each delivery's receipt is then sent to the server, and the delivery is
 * consumed if the server accepted or already handled it. Deliveries are processed one at a time,
 * each started from the previous callback, while successes, failures and a per-product result are
 * recorded. The caller gets one report: from `Fail` if the restore itself fails, at once if
 * nothing was restored, or from `CleanupProcess` after the queue drains.
 */
using System.Collections.Generic;
using System.Linq;

namespace QuateMex.Impl.Payment
{
    public class RestoreProcess : Process
    {
        private readonly LinkPurchase.RestoreProductsCallback callback;

        private Queue<Delivery> deliveriesToSend = new Queue<Delivery>();
        private List<string> successfulPurchases = new List<string>();
        private List<string> failedPurchases = new List<string>();
        /// <summary>
        /// Keyed by product id, so two deliveries of the same product keep only the later outcome.
        /// For example, a failed send followed by a successful consume leaves `Success` for that
        /// id, while both lists still hold one entry each.
        /// </summary>
        private Dictionary<string, LinkPurchaseResult> restoreDetails = new Dictionary<string, LinkPurchaseResult>();

        public RestoreProcess(
            LinkPurchaseService parent, LinkPurchase.RestoreProductsCallback callback
        ) : base(parent)
        {
            this.callback = callback;
        }

        public override void Start()
        {
            LinkSystem.Log("RestoreProcess started.");
            SyncStoreUser();
        }

        public override void Conflicted()
        {
            // `restoreDetails` is passed as is; when a conflict is reported it has normally not
            // been filled yet.
            callback(new LinkPurchaseResult(LinkPurchaseResultCode.ProcessConflicted, null),
                     new string[0], new string[0], restoreDetails);
        }

        private void Fail(LinkPurchaseResult result)
        {
            LinkSystem.Log($"RestoreProcess failed. result: {result}");
            callback(result, new string[0], new string[0], restoreDetails);

            parent.FinishProcess();
        }

        private void SyncStoreUser()
        {
            LaunchStoreRestore();
        }

        private void LaunchStoreRestore()
        {
            LinkSystem.Log("RestoreProcess.LaunchStoreRestore");

            LinkPurchaseBridge.OnResumeDeliveryListener onResumeDelivery = (delivery) =>
            {
                // A delivery is skipped when its non-null order id or its non-null store
                // transaction id matches an item already queued.
                foreach (Delivery item in this.deliveriesToSend)
                {
                    if (item.LinkOrderId != null && item.LinkOrderId == delivery.LinkOrderId)
                    {
                        return;
                    }

                    if (item.StoreTransactionId != null && item.StoreTransactionId == delivery.StoreTransactionId)
                    {
                        return;
                    }
                }
                this.deliveriesToSend.Enqueue(delivery);
            };
            bridge.OnResumeDelivery += onResumeDelivery;

            bridge.StoreRestore((result) =>
            {
                // The listener is removed on both branches, so no delivery can be queued after the
                // restore has ended.
                if (!result.IsSuccess)
                {
                    bridge.OnResumeDelivery -= onResumeDelivery;
                    Fail(new LinkPurchaseResult(LinkPurchaseResultCode.LaunchStoreRestoreFailed, result));
                    return;
                }

                bridge.OnResumeDelivery -= onResumeDelivery;

                LinkSystem.Log($"RestoreProcess.LaunchStoreRestore result: {result.ToString()}");

                // An empty restore is reported as success here directly, with empty arrays and no
                // detail entries.
                if (deliveriesToSend.Count == 0)
                {
                    parent.FinishProcess();
                    callback(LinkPurchaseResult.Success(),
                             new string[0], new string[0], restoreDetails);
                    return;
                }

                SendReceiptsToLinkServer();
            });
        }

        private void SendReceiptsToLinkServer()
        {
            LinkSystem.Log(
                $"RestoreProcess.SendReceiptsToLinkServer receipts: {deliveriesToSend.Count}"
            );

            if (deliveriesToSend.Count == 0)
            {
                CleanupProcess();
                return;
            }

            var currentDelivery = deliveriesToSend.Dequeue();

            SendToLinkServer(currentDelivery, (purchaseResult, deliverResult) =>
            {
                switch (purchaseResult.Code)
                {
                    // `DeliverFailed` is still consumed, the same as `Success`. Any other result
                    // is recorded as a failure and the transaction is left unconsumed.
                    case LinkPurchaseResultCode.Success:
                    case LinkPurchaseResultCode.DeliverFailed:
                        ConfirmTransaction(currentDelivery);
                        break;
                    default:
                        failedPurchases.Add(currentDelivery.ProductId);
                        restoreDetails[currentDelivery.ProductId] = purchaseResult;
                        // The next delivery is started from this callback, so server requests
                        // never overlap.
                        SendReceiptsToLinkServer();
                        break;
                }
            });
        }

        private void ConfirmTransaction(Delivery delivery)
        {
            LinkSystem.Log("RestoreProcess.ConfirmTransaction");

            bridge.StoreConsume(delivery, (result) =>
            {
                LinkSystem.Log($"RestoreProcess.ConfirmTransaction result: {result.ToString()}");

                if (result.IsSuccess)
                {
                    successfulPurchases.Add(delivery.ProductId);
                    restoreDetails[delivery.ProductId] = LinkPurchaseResult.Success();
                }
                else
                {
                    failedPurchases.Add(delivery.ProductId);
                    restoreDetails[delivery.ProductId] = new LinkPurchaseResult(
                        LinkPurchaseResultCode.ConsumeFailed, result
                    );
                }

                // The consume callback starts the next send, which calls `CleanupProcess` once the
                // queue is empty.
                SendReceiptsToLinkServer();
            });
        }

        private void CleanupProcess()
        {
            LinkSystem.Log("RestoreProcess.CleanupProcess");

            LinkPurchaseResult result;
            // Any failure makes the overall code `ConsumeFailed`, even when the failure came from
            // the server. For example, one consumed delivery plus one `IncorrectReceipt` produces
            // `ConsumeFailed`, with one id in each array.
            if (failedPurchases.Count > 0)
            {
                result = new LinkPurchaseResult(LinkPurchaseResultCode.ConsumeFailed, null);
            }
            else
            {
                result = LinkPurchaseResult.Success();
            }

            parent.FinishProcess();

            callback(result,
                     successfulPurchases.ToArray(),
                     failedPurchases.ToArray(),
                     restoreDetails);
        }
    }
}

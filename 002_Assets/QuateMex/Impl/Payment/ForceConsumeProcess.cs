/*
 * Consumes every pending store transaction without sending any receipt to the server. A store
 * restore first collects the transactions the bridge reports, skipping duplicates. The collected
 * queue is then consumed one item at a time, each step starting from the previous consume
 * callback. At the end the caller receives a success result with the product ids whose consume
 * succeeded.
 */
using System.Collections.Generic;
using System.Linq;

namespace QuateMex.Impl.Payment
{
    public class ForceConsumeProcess : Process
    {
        private readonly LinkPurchase.ForceConsumeCallback callback;

        /// <summary>
        /// Filled only by the resume-delivery listener during the restore, then drained by
        /// `ConfirmTransactions`.
        /// </summary>
        private Queue<Delivery> deliveriesToComplete = new Queue<Delivery>();
        private List<string> successedPurchases = new List<string>();
        private List<string> failedPurchases = new List<string>();

        public ForceConsumeProcess(
            LinkPurchaseService parent, LinkPurchase.ForceConsumeCallback callback
        ) : base(parent)
        {
            this.callback = callback;
        }

        public override void Start()
        {
            LinkSystem.Log("ForceConsumeCallback started.");
            SyncStoreUser();
        }

        public override void Conflicted()
        {
            // Reports the conflict with an empty id list and does not finish the process with the
            // parent.
            callback(new LinkPurchaseResult(LinkPurchaseResultCode.ProcessConflicted, null),
                     new string[0]);
        }

        private void Fail(LinkPurchaseResult result)
        {
            var msg = $"ForceConsumeProcess failed. result: {result}";
            LinkSystem.Log(msg);
            callback(result, new string[0]);

            parent.FinishProcess();
        }

        private void SyncStoreUser()
        {
            LaunchStoreRestore();
        }

        private void LaunchStoreRestore()
        {
            LinkSystem.Log("ForceConsumeProcess.LaunchStoreRestore");

            LinkPurchaseBridge.OnResumeDeliveryListener onResumeDelivery = (delivery) =>
            {
                // A delivery counts as a duplicate when its non-null order id or its non-null
                // store transaction id matches an item already queued. Null ids on the queued item
                // are never used for matching.
                foreach (Delivery item in this.deliveriesToComplete)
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
                this.deliveriesToComplete.Enqueue(delivery);
            };
            bridge.OnResumeDelivery += onResumeDelivery;

            bridge.StoreRestore((result) =>
            {
                // The listener is removed before consuming begins, so the queue stops growing
                // while it drains.
                bridge.OnResumeDelivery -= onResumeDelivery;

                LinkSystem.Log($"ForceConsumeProcess.LaunchStoreRestore result: {result.ToString()}");

                // Consuming starts whatever the restore result was, using the deliveries gathered
                // so far.
                ConfirmTransactions();
            });
        }

        private void ConfirmTransactions()
        {
            LinkSystem.Log("ForceConsumeProcess.ConfirmTransactions");

            // This is the recursion's exit, reached at the start when nothing was restored, or
            // after the last consume. With two queued deliveries the method runs three times: two
            // consumes, then cleanup.
            if (deliveriesToComplete.Count == 0)
            {
                CleanupProcess();
                return;
            }

            var currentDelivery = deliveriesToComplete.Dequeue();
            bridge.StoreConsume(currentDelivery, (result) =>
            {
                LinkSystem.Log("ForceConsumeProcess: force consumed delivery " + currentDelivery.ToString());
                LinkSystem.Log($"ForceConsumeProcess.ConfirmTransactions result: {result.ToString()}");

                if (result.IsSuccess)
                {
                    this.successedPurchases.Add(currentDelivery.ProductId);
                }
                else
                {
                    this.failedPurchases.Add(currentDelivery.ProductId);
                }

                // The next item is consumed only after this one's callback, so consumes never
                // overlap.
                ConfirmTransactions();
            });
        }

        private void CleanupProcess()
        {
            LinkSystem.Log("ForceConsumeProcess.CleanupProcess");

            parent.FinishProcess();

            // The result is always `Success`. Only the ids that were consumed successfully are
            // passed to the caller.
            callback(
                LinkPurchaseResult.Success(),
                successedPurchases.ToArray()
            );
        }
    }
}

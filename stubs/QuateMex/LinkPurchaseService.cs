// Stands in for the QuateMex SDK core: LinkPurchaseService, which runs the payment processes (buy, restore, force consume) one at a time.
using QuateMex.Impl.Payment;

namespace QuateMex.Impl
{
    public class LinkPurchaseService
    {
        private Process currentProcess;

        public LinkPurchaseService(LinkPurchaseAPI api, LinkPurchaseBridge bridge, LinkAuthWrapper auth)
        {
            API = api;
            Bridge = bridge;
            Auth = auth;
        }

        public LinkPurchaseAPI API { get; private set; }

        public LinkPurchaseBridge Bridge { get; private set; }

        public LinkAuthWrapper Auth { get; private set; }

        /// <summary>
        /// 決済処理は同時に一つだけ。実行中なら新しい処理は Conflicted で答える。
        /// </summary>
        public void StartProcess(Process process)
        {
            if (currentProcess != null)
            {
                process.Conflicted();
                return;
            }
            currentProcess = process;
            process.Start();
        }

        public void FinishProcess()
        {
            currentProcess = null;
        }
    }
}

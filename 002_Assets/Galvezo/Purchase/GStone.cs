/*
 * Holds the last Rpc GStone passed to Update and exposes its Free and Paid counts plus a reactive
 * Total. Update sets Total to Free plus Paid, e.g. 30 and 70 give 100, and Total stays 0 until
 * then.
 */
using UniRx;

namespace Galvezo.Purchase
{
    public class GStone
    {
        Galvezo.Network.Rpc.GStone gstone;

        IntReactiveProperty total = new IntReactiveProperty();

        public IReadOnlyReactiveProperty<int> Total
        {
            get
            {
                return total;
            }
        }

        /// <summary>
        /// Reads the stored object, so Update must run first.
        /// </summary>
        public int Free
        {
            get
            {
                return gstone.Free;
            }
        }

        public int Paid
        {
            get
            {
                return gstone.Paid;
            }
        }

        public void Update(Galvezo.Network.Rpc.GStone gstone)
        {
            this.gstone = gstone;

            total.Value = this.gstone.Free + this.gstone.Paid;
        }
    }
}

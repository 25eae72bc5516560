/*
 * Keeps the stone text equal to the player's stone total from each OnOpen on, with the
 * subscription tied to this component through AddTo; OpenPurchaseWindow starts the purchase flow.
 */
using UnityEngine;
using UniRx;
using Galvezo.Models.Player;
using Galvezo.Purchase;

namespace Galvezo.UI
{
    public class HeaderInformation : Window
    {
        [SerializeField]
        private SyncText stoneText;

        public override void OnOpen()
        {
            base.OnOpen();

            Player.Instance.BagInformation.GStone.Total
                .Subscribe(gem =>
                {
                    stoneText.text = gem.ToString();
                })
                .AddTo(this);
        }

        public void OpenPurchaseWindow()
        {
            Galvezo.Purchase.System.StartPurchase();
        }
    }
}

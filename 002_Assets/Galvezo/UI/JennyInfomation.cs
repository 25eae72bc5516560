/*
 * Shows the player's gold in jennyText: Awake writes the current value once, then a subscription,
 * disposed with this component, rewrites it on every change.
 */
using UnityEngine;
using UniRx;
using Galvezo.Models.Player;

namespace Galvezo.UI
{
    public class JennyInfomation : MonoBehaviour
    {
        [SerializeField]
        private SyncText jennyText;

        public void Awake()
        {
            jennyText.text = Player.Instance.BagInformation.Gold.Value.ToString();

            Player.Instance.BagInformation.Gold
                .Subscribe(jenny =>
                {
                    jennyText.text = jenny.ToString();
                })
                .AddTo(this);
        }
    }
}

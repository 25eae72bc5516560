/*
 * Shows hp, ap, atk and def from a CommonStatus through four StatusComparison widgets:
 * SetInitializeValue hands each stat to Initialize, and UpdateValue hands the same stats to Set,
 * in the same order.
 */
using UnityEngine;
using SolteRex;
using Galvezo.Status;

namespace Galvezo.UI.Deck
{
    class BaseStatusOverview : MonoBehaviour
    {
        [SerializeField] private StatusComparison hpValue = default;
        [SerializeField] private StatusComparison apValue = default;

        [SerializeField] private StatusComparison atkValue = default;
        [SerializeField] private StatusComparison defValue = default;

        public void SetInitializeValue(CommonStatus status)
        {
            hpValue.Initialize(status.hp);
            apValue.Initialize(status.ap);
            atkValue.Initialize(status.atk);
            defValue.Initialize(status.def);
        }

        public void UpdateValue(CommonStatus status)
        {
            hpValue.Set(status.hp);
            apValue.Set(status.ap);
            atkValue.Set(status.atk);
            defValue.Set(status.def);
        }
    }
}

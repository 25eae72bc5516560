/*
 * Holds an enhancement's current and maximum count, its elapsed and finish times as longs, and an
 * enabled flag, all as reactive properties.
 */
namespace Galvezo.Character.Status
{
    using Galvezo.UniRxExtension;
    using UniRx;
    using UnityEngine;

    public class EnhanceStatus
    {
        public EnhanceStatus()
        {
            CurrentCount = new SelectableIntReactiveProperty(ClampCurrentCount);
            MaxCount = new SelectableIntReactiveProperty(ClampMaxCount);
            Enabled = new BoolReactiveProperty();
            // Both times start at the default value of 0.
            ElapsedTime = new ReactiveProperty<long>();
            FinishTime = new ReactiveProperty<long>();
        }

        public SelectableIntReactiveProperty CurrentCount { get; private set; }
        public SelectableIntReactiveProperty MaxCount { get; private set; }
        public ReactiveProperty<long> ElapsedTime { get; private set; }
        public ReactiveProperty<long> FinishTime { get; private set; }
        public BoolReactiveProperty Enabled { get; private set; }

        private int ClampCurrentCount(int count)
        {
            // Clamps to MaxCount as it stands at that moment, so MaxCount must be assigned first;
            // with MaxCount 3, a count of 5 is stored as 3 and -1 as 0.
            return Mathf.RoundToInt(Mathf.Clamp(count, 0, MaxCount.Value));
        }

        private int ClampMaxCount(int maxCount)
        {
            return maxCount >= 0 ? maxCount : 0;
        }
    }
}

/*
 * Holds a barrier's HP, maximum HP and enabled flag as reactive properties, with the maximum
 * floored at 0 and HP kept between 0 and the maximum.
 */
namespace Galvezo.Character.Status
{
    using Galvezo.UniRxExtension;
    using UnityEngine;
    using UniRx;

    public class BarrierStatus
    {
        public BarrierStatus()
        {
            Hp = new SelectableIntReactiveProperty(ClampHp);
            MaxHp = new SelectableIntReactiveProperty(ClampMaxHp);
            Enabled = new BoolReactiveProperty();
        }

        public SelectableIntReactiveProperty Hp { get; private set; }
        public SelectableIntReactiveProperty MaxHp { get; private set; }
        public BoolReactiveProperty Enabled { get; private set; }

        private int ClampHp(int hp)
        {
            // Clamps against MaxHp.Value as it stands at that moment, so MaxHp must be set first;
            // setting Hp to 50 while MaxHp is still 0 stores 0.
            return Mathf.RoundToInt(Mathf.Clamp(hp, 0, MaxHp.Value));
        }

        private int ClampMaxHp(int maxHp)
        {
            return maxHp >= 0 ? maxHp : 0;
        }
    }
}

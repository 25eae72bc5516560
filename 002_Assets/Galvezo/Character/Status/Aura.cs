/*
 * Holds a current and a maximum aura value as reactive ints, with the maximum floored at 0 and the
 * current value kept between 0 and the maximum.
 */
namespace Galvezo.Character.Status
{
    using Galvezo.UniRxExtension;
    using UnityEngine;

    public class Aura
    {
        public Aura()
        {
            Max = new SelectableIntReactiveProperty(ClampMax);
            Current = new SelectableIntReactiveProperty(ClampCurrent);
        }

        public SelectableIntReactiveProperty Current { get; private set; }
        public SelectableIntReactiveProperty Max { get; private set; }

        public void Set(int maxAura, int currentAura)
        {
            // Max is set before Current because Current's clamp reads Max.Value; Set(100, 80)
            // starting from Max 0 stores 80, whereas the reverse order would clamp 80 to 0.
            Max.Value = maxAura;
            Current.Value = currentAura;
        }

        private int ClampCurrent(int hp)
        {
            return Mathf.RoundToInt(Mathf.Clamp(hp, 0, Max.Value));
        }

        private int ClampMax(int maxHp)
        {
            return maxHp >= 0 ? maxHp : 0;
        }
    }
}

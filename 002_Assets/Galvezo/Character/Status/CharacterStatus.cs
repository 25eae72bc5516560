/*
 * Holds a character's HP and maximum HP as clamped reactive ints, plus its barrier, enhance state,
 * friend-or-foe identification and normal attack speed.
 */
namespace Galvezo.Character.Status
{
    using Galvezo.UniRxExtension;
    using SolteRex;
    using UnityEngine;

    public class CharacterStatus
    {
        public CharacterStatus()
        {
            Hp = new SelectableIntReactiveProperty(ClampHp);
            MaxHp = new SelectableIntReactiveProperty(ClampMaxHp);
            Barrier = new BarrierStatus();
            Enhance = new EnhanceStatus();

            // ゲージ加速切り替わりで必要なので
            NormalAttackSpeed = 1;
        }

        public SelectableIntReactiveProperty Hp { get; private set; }
        public SelectableIntReactiveProperty MaxHp { get; private set; }
        public BarrierStatus Barrier { get; private set; }
        public EnhanceStatus Enhance { get; private set; }
        public IdentificationFriendOrFoe Identification { get; private set; }
        public float NormalAttackSpeed{get;set;}

        private int ClampHp(int hp)
        {
            // Clamps against MaxHp at the moment Hp is set; with MaxHp 300, setting 350 stores 300
            // and setting -20 stores 0.
            return Mathf.RoundToInt(Mathf.Clamp(hp, 0, MaxHp.Value));
        }

        private int ClampMaxHp(int maxHp)
        {
            return maxHp >= 0 ? maxHp : 0;
        }
    }
}

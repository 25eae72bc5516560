/*
 * Carries a character's combat stats, six ints and three floats, and compares them by value.
 * EqualsValue checks all nine fields. The nested comparer reuses that check but hashes only the
 * six int fields, which stays consistent because equal stats always have equal ints.
 */
using System.Collections.Generic;
using MsgPack;

namespace Galvezo.Network.Rpc {
    public class CharacterStatus {
        [Galvezo.Network.MsgPack.SerializeInfo("Hp")]
        public int Hp { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("Attack")]
        public int Attack { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("Defense")]
        public int Defense { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("MaxAuraPoint")]
        public int MaxAuraPoint { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("AuraRecoveryAmountByAttack")]
        public int AuraRecoveryAmountByAttack { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("HpRecoveryAmountByWaiting")]
        public int HpRecoveryAmountByWaiting { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("ChangingCooldownTime")]
        public float ChangingCooldownTime { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("CriticalRate")]
        public float CriticalRate { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("MovingSpeed")]
        public float MovingSpeed { get; set; }

        /// <summary>
        /// The argument must be non-null. Floats are compared exactly with != and no tolerance, so
        /// 0.5f and 0.50000006f differ. NaN is never equal to itself under !=, so a NaN stat makes
        /// two otherwise identical records unequal.
        /// </summary>
        public bool EqualsValue(CharacterStatus characterStatus) {
            if (this.Hp != characterStatus.Hp) {
                return false;
            }
            if (this.Attack != characterStatus.Attack) {
                return false;
            }
            if (this.Defense != characterStatus.Defense) {
                return false;
            }
            if (this.MaxAuraPoint != characterStatus.MaxAuraPoint) {
                return false;
            }
            if (this.AuraRecoveryAmountByAttack != characterStatus.AuraRecoveryAmountByAttack) {
                return false;
            }
            if (this.HpRecoveryAmountByWaiting != characterStatus.HpRecoveryAmountByWaiting) {
                return false;
            }
            // From here the three float stats are checked one by one in declaration order.
            if (this.ChangingCooldownTime != characterStatus.ChangingCooldownTime) {
                return false;
            }
            if (this.CriticalRate != characterStatus.CriticalRate) {
                return false;
            }
            if (this.MovingSpeed != characterStatus.MovingSpeed) {
                return false;
            }
            return true;
        }
        
        public class CharacterStatusEqualityComparer : EqualityComparer<CharacterStatus>
        {
            public CharacterStatusEqualityComparer()
            {
            }    
            
            public override bool Equals(CharacterStatus v1, CharacterStatus v2)
            {
                return v1.EqualsValue(v2);
            }
            
            public override int GetHashCode(CharacterStatus characterStatus)
            {
                // Mixes the six int stats with a 17/31 multiply-add and leaves the floats out.
                // Stats that differ only in cooldown, critical rate or speed therefore share a
                // hash, but Equals still tells them apart. unchecked makes overflow wrap: with
                // every int stat at 0 the value is 17·31^6 = 15087562577, which wraps to
                // -2092306607.
                unchecked {
                    int hash = 17;
                    hash = hash * 31 + characterStatus.Hp;
                    hash = hash * 31 + characterStatus.Attack;
                    hash = hash * 31 + characterStatus.Defense;
                    hash = hash * 31 + characterStatus.MaxAuraPoint;
                    hash = hash * 31 + characterStatus.AuraRecoveryAmountByAttack;
                    hash = hash * 31 + characterStatus.HpRecoveryAmountByWaiting;
                    return hash;
                }
            }
        }
    }
}

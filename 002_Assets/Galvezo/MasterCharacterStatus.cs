/*
 * Holds one character status row, with base and max stats wrapped in the HitPoint, Ap, Atk and Def
 * types and the rates and speeds as floats. StatusSettingDeserializer creates these and
 * StatusSettingHolder returns them by id.
 */
using SolteRex;

namespace Galvezo
{
    public class CharacterStatusSetting
    {
        public string id;
        public int initialLevel;
        public HitPoint baseHp;
        public Ap baseAuraPoint;
        public Atk baseAttack;
        public Def baseDefense;
        public HitPoint maxHp;
        public Ap maxAuraPoint;
        public Atk maxAttack;
        public Def maxDefense;
        public int auraRecoveryAmountByAttack;
        public int hpRecoveryAmountByWaiting;
        public float changingCooldownTime;
        public float criticalRate;
        public float movingSpeed;
    }
}

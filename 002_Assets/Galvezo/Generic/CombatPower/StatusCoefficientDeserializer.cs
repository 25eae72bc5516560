/*
 * Reads the combat-power status coefficients from JSON into one CombatPowerStatusCoefficient. The
 * JSON is parsed as an array of Coefficient rows, as the other deserializers do. Only the first
 * row is used, and its eight float fields are copied one to one.
 */
namespace Galvezo.Generic.CombatPower
{
    internal class StatusCoefficientDeserializer : IDeserializer<CombatPowerStatusCoefficient>
    {
        [System.Serializable]
        public struct Coefficient
        {
            public float maxHp;
            public float maxAuraPoint;
            public float hpRecovery;
            public float apRecovery;
            public float attack;
            public float defense;
            public float criticalRate;
            public float movingSpeed;
        }

        /// <summary>
        /// Only data[0] is read: extra rows are ignored, and an empty array throws
        /// IndexOutOfRangeException.
        /// </summary>
        public CombatPowerStatusCoefficient Deserialize(string text)
        {
            var data = JsonHelper.FromJson<Coefficient>(text);
            var info = new CombatPowerStatusCoefficient();
            info.maxHp = data[0].maxHp;
            info.maxAuraPoint = data[0].maxAuraPoint;
            info.hpRecovery = data[0].hpRecovery;
            info.apRecovery = data[0].apRecovery;
            info.attack = data[0].attack;
            info.defense = data[0].defense;
            info.criticalRate = data[0].criticalRate;
            info.movingSpeed = data[0].movingSpeed;
            return info;
        }
    }
}

/*
 * Builds a level-to-coefficient table from a JSON array of level/coef pairs and wraps it in a
 * CombatPowerSkillLevelCoefficient.
 */
using System.Collections.Generic;

namespace Galvezo.Generic.CombatPower
{
    public class SkillLevelCoefficientDeserializer : IDeserializer<CombatPowerSkillLevelCoefficient>
    {
        [System.Serializable]
        private struct Coefficient
        {
            public int level;
            public float coef;
        }

        public CombatPowerSkillLevelCoefficient Deserialize(string text)
        {
            var data = JsonHelper.FromJson<Coefficient>(text);
            var dic = new Dictionary<int, float>();
            for (var i = 0; i < data.Length; i++)
            {
                // Dictionary.Add throws ArgumentException if two rows share a level, so levels
                // must be unique in the data.
                dic.Add(data[i].level, data[i].coef);
            }
            var info = new CombatPowerSkillLevelCoefficient();
            info.coefficient = dic;
            return info;
        }
    }
}

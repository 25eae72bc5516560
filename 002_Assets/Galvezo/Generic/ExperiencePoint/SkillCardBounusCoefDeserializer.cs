/*
 * Reads bonus rates from a JSON array into the normal and material coefficients.
 */
using SolteRex;
using System;

namespace Galvezo.Generic.ExperiencePoint
{
    internal class SkillCardBounusCoefDeserializer : IDeserializer<SkillCardBonusCoeficient>
    {
        [Serializable]
        private struct Bonus
        {
            public float rate;
        }

        public SkillCardBounusCoefDeserializer() { }

        public SkillCardBonusCoeficient Deserialize(string text)
        {
            // Row order matters: row 0 gives the normal rate and row 1 the material rate. Fewer
            // than two rows makes the indexer throw.
            var bounus = JsonHelper.FromJson<Bonus>(text);
            return new SkillCardBonusCoeficient()
            {
                normalBonusCoefficient = bounus[0].rate,
                materialBonusCoefficient = bounus[1].rate,
            };
        }
    }
}

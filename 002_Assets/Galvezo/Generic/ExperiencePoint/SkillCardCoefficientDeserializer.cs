/*
 * Builds the map from skill-card rarity to base obtain exp out of a JSON array of rarity/exp rows.
 */
using SolteRex;
using System;
using System.Collections.Generic;

namespace Galvezo.Generic.ExperiencePoint
{
    internal class SkillCardCoefficientDeserializer : IDeserializer<SkillCardExperiencePointCoefficient>
    {
        [Serializable]
        private struct Exp
        {
            public string rarity;
            public int experiencePoint;
        }

        public SkillCardCoefficientDeserializer() { }

        public SkillCardExperiencePointCoefficient Deserialize(string text)
        {
            var settings = JsonHelper.FromJson<Exp>(text);
            var result = new SkillCardExperiencePointCoefficient()
            {
                rarityObtainBaseExp = new Dictionary<SkillCardRarity, int>(settings.Length),
            };

            // Each rarity string goes through Generic.Deserializer.ToSkillCardRarity. A repeated
            // rarity keeps the last row's value.
            for (var i = 0; i < settings.Length; i++)
            {
                result.rarityObtainBaseExp[Deserializer.ToSkillCardRarity(settings[i].rarity)] = settings[i].experiencePoint;
            }
            return result;
        }
    }
}

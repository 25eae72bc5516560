/*
 * Reads rq and i from the first row of the JSON array into an ExperiencePointCoefficient. Any
 * further rows are ignored.
 */
using SolteRex;
using System;

namespace Galvezo.Generic.ExperiencePoint
{
    internal class BaseCoefficientDeserializer : IDeserializer<ExperiencePointCoefficient>
    {
        [Serializable]
        private struct Exp
        {
            public int rq;
            public float i;
        }

        public BaseCoefficientDeserializer() { }

        public ExperiencePointCoefficient Deserialize(string text)
        {
            // An empty array makes the [0] access throw.
            var settings = JsonHelper.FromJson<Exp>(text);
            return new ExperiencePointCoefficient()
            {
                rq = settings[0].rq,
                i = settings[0].i,
            };
        }
    }
}

/*
 * Computes the experience needed for one level from the loaded rq and i coefficients.
 */
using UnityEngine;

namespace Galvezo.Generic.ExperiencePoint
{
    public class BaseCoefficientSettingHolder : AbstractSingleSettingHolder<ExperiencePointCoefficient>
    {
        public BaseCoefficientSettingHolder(string key) : base(key, new BaseCoefficientDeserializer())
        {
        }

        /// <summary>
        /// With rq 10 and i 0.5, level 1 gives ceil(13 * 0.5 + 10) = ceil(16.5) = 17.
        /// </summary>
        public int Calculate(int level)
        {
            return Mathf.CeilToInt((Cache.rq * level + 3) * (level * Cache.i) + Cache.rq);
        }
    }
}

/*
 * Single-setting holder that exposes the deserialized status coefficients through the Coefficient
 * property.
 */
namespace Galvezo.Generic.CombatPower
{
    public class StatusCoefficientSettingHolder : AbstractSingleSettingHolder<CombatPowerStatusCoefficient>
    {
        public StatusCoefficientSettingHolder(string key) : base(key, new StatusCoefficientDeserializer())
        {
        }

        public CombatPowerStatusCoefficient Coefficient
        {
            get { return Cache; }
        }
    }
}

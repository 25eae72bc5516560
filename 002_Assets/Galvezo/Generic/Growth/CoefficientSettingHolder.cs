/*
 * Loads relative growth stages through CoefficientDeserializer. Each read of Coefficient copies
 * the cached list into a new array.
 */
using System.Linq;

namespace Galvezo.Generic.Growth
{
	public class CoefficientSettingHolder : AbstractListSettingHolder<CharacterGrowthCoefSetting>
	{
		public CoefficientSettingHolder(string key)
			: base(key, new CoefficientDeserializer())
		{
		}

		public CharacterGrowthCoefSetting[] Coefficient
		{
			get
			{
				return Cache.ToArray();
			}
		}
	}
}

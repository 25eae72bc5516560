/*
 * One growth stage, a level count and a coefficient, filled as deltas by CoefficientDeserializer.
 */
namespace Galvezo
{
	public class CharacterGrowthCoefSetting
	{
		public int levelCount;
		public float growthCoef;
	}
}

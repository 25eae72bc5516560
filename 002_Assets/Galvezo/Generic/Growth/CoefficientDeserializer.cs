/*
 * Parses level and coefficient pairs from a JSON array and turns each percent coefficient into a
 * fraction. It then sorts the stages by level and rewrites each as the difference from the stage
 * before it, starting from level 1 with coefficient 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galvezo.Generic.Growth
{
	internal class CoefficientDeserializer : IDeserializer<List<CharacterGrowthCoefSetting>>
	{
		public List<CharacterGrowthCoefSetting> Deserialize(string text)
		{
			var array = JsonHelper.FromJson<GrowthCoefParam>(text);
			var list = new List<CharacterGrowthCoefSetting>(array.Length);
			for (var i = 0; i < array.Length; i++)
			{
				list.Add(new CharacterGrowthCoefSetting
				{
					levelCount = array[i].level,
					growthCoef = array[i].coef / 100f
				});
			}
			// Sorting must come first, because the differences assume ascending levels; unsorted
			// input would give negative level counts.
			list = list.OrderBy(x => x.levelCount).ToList();
			list = GetRelativeGrowthStages(list);
			return list;
		}

		/// <summary>
		/// Example: stages (10, 0.5) and (20, 1.2) become (9, 0.5) and (10, 0.7). Each stage is
		/// measured against the previous absolute stage, and the first against (1, 0).
		/// </summary>
		private List<CharacterGrowthCoefSetting> GetRelativeGrowthStages(List<CharacterGrowthCoefSetting> list)
		{
			var characterGrowthCoefSetting = new CharacterGrowthCoefSetting
			{
				levelCount = 1,
				growthCoef = 0f
			};
			var list2 = new List<CharacterGrowthCoefSetting>();
			foreach (var item in list)
			{
				list2.Add(new CharacterGrowthCoefSetting
				{
					levelCount = item.levelCount - characterGrowthCoefSetting.levelCount,
					growthCoef = item.growthCoef - characterGrowthCoefSetting.growthCoef
				});
				characterGrowthCoefSetting = item;
			}
			return list2;
		}

		[Serializable]
		private struct GrowthCoefParam
		{
			public int level;
			public float coef;
		}
	}
}

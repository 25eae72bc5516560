/*
 * Turns status master data and a level into a CommonStatus. Characters grow from base toward max
 * in per-level steps sized by growth coefficient segments, then gain a percentage of max by awaken
 * level, and the result is rounded up. Skill cards are interpolated linearly between base and max
 * up to their classification's level limit. Recovery, critical rate and moving speed are copied
 * from the base unchanged.
 */
using UnityEngine;

namespace Galvezo.Status
{
	public static class MockStatusCalculator
	{
		/// <summary>
		/// Float working copy of CommonStatus, so per-level growth increments keep their fractions
		/// until the final rounding.
		/// </summary>
		struct MockStatus
		{
			public float hp;
			public float ap;
			public float atk;
			public float def;
			public int hpRecovery;
			public int auraRecovery;
			public float criticalRate;
			public float movingSpeed;
		}

		/// <summary>
		/// Segments are laid end to end starting at level 2, each spanning levelCount levels: with
		/// levelCounts 10 and 20, levels 2 to 11 use the first and 12 to 31 the second. Level 1, or
		/// any level past the last segment, gets a new default setting.
		/// </summary>
		private static CharacterGrowthCoefSetting GetGrowthParameter(CharacterGrowthCoefSetting[] list, int level)
		{
			var begin = 1;

			for (var i = 0; i < list.Length; ++i)
			{
				var from = begin + 1;
				var to = (begin + list[i].levelCount);

				if (from <= level && level <= to)
				{
					return list[i];
				}
				else
				{
					begin += list[i].levelCount;
				}
			}

			return new CharacterGrowthCoefSetting();
		}

		/// <summary>
		/// Adds one increment for each level from 2 up to level, each being (max - base) *
		/// growthCoef / levelCount of that level's segment. Example: hp base 100, max 1100, and a
		/// 10-level segment with coef 0.5 give +50 per level, so hp is 600 at level 11; level 1
		/// returns the base.
		/// </summary>
		private static MockStatus CalculateMockStatus(CharacterGrowthCoefSetting[] paramList, CommonStatus baseStatus, CommonStatus maxStatus, int level)
		{
			float hp = baseStatus.hp;
			float ap = baseStatus.ap;
			float atk = baseStatus.atk;
			float def = baseStatus.def;

			for (var i = 2; i <= level; ++i)
			{
				var param = GetGrowthParameter(paramList, i);
				hp += ((maxStatus.hp - baseStatus.hp) * param.growthCoef) / param.levelCount;
				ap += ((maxStatus.ap - baseStatus.ap) * param.growthCoef) / param.levelCount;
				atk += ((maxStatus.atk - baseStatus.atk) * param.growthCoef) / param.levelCount;
				def += ((maxStatus.def - baseStatus.def) * param.growthCoef) / param.levelCount;
			}

			return new MockStatus
			{
				hp = hp,
				ap = ap,
				atk = atk,
				def = def,
				hpRecovery = baseStatus.hpRecovery,
				auraRecovery = baseStatus.auraRecovery,
				criticalRate = baseStatus.criticalRate,
				movingSpeed = baseStatus.movingSpeed,
			};
		}

		private static CommonStatus CalculateStatus(CommonStatus baseStatus, CommonStatus maxStatus, int level, int maxLevel)
		{
			// InverseLerp clamps to 0..1, so levels below 1 give base and levels above maxLevel
			// give max; base 100, max 200, maxLevel 11 and level 6 give t 0.5 and 150.
			var t = Mathf.InverseLerp(1, maxLevel, level);

			return new CommonStatus
			{
				hp = Mathf.CeilToInt(Mathf.Lerp(baseStatus.hp, maxStatus.hp, t)),
				ap = Mathf.CeilToInt(Mathf.Lerp(baseStatus.ap, maxStatus.ap, t)),
				atk = Mathf.CeilToInt(Mathf.Lerp(baseStatus.atk, maxStatus.atk, t)),
				def = Mathf.CeilToInt(Mathf.Lerp(baseStatus.def, maxStatus.def, t)),
				hpRecovery = baseStatus.hpRecovery,
				auraRecovery = baseStatus.auraRecovery,
				criticalRate = baseStatus.criticalRate,
				movingSpeed = baseStatus.movingSpeed,
			};
		}

		public static CommonStatus CalculateStatus(CharacterStatusSetting master, int level, int awakenLevel)
		{
			var baseStatus = new CommonStatus
			{
				hp = master.baseHp.Value,
				ap = master.baseAuraPoint.Value,
				atk = master.baseAttack.Value,
				def = master.baseDefense.Value,
				hpRecovery = master.hpRecoveryAmountByWaiting,
				auraRecovery = master.auraRecoveryAmountByAttack,
				criticalRate = master.criticalRate,
				movingSpeed = master.movingSpeed,
			};

			var maxStatus = new CommonStatus
			{
				hp = master.maxHp.Value,
				ap = master.maxAuraPoint.Value,
				atk = master.maxAttack.Value,
				def = master.maxDefense.Value,
				hpRecovery = master.hpRecoveryAmountByWaiting,
				auraRecovery = master.auraRecoveryAmountByAttack,
				criticalRate = master.criticalRate,
				movingSpeed = master.movingSpeed,
			};

			var mockStatus = CalculateMockStatus(Utility.Singleton<Locator>.Instance.Growth.Coefficient, baseStatus, maxStatus, level);

			{
				// The boost adds a percentage of the max value, not of the grown value: maxHp 2000
				// with hpRatio 5 adds 100. When the lookup yields null, no boost is applied.
				var awakenBoost = Utility.Singleton<Locator>.Instance.Awaken.GetOrDefault(awakenLevel);
				if (awakenBoost != null)
				{
					mockStatus.hp = mockStatus.hp + (maxStatus.hp * (awakenBoost.hpRatio * 0.01f));
					mockStatus.ap = mockStatus.ap + (maxStatus.ap * (awakenBoost.apRatio * 0.01f));
					mockStatus.atk = mockStatus.atk + (maxStatus.atk * (awakenBoost.atkRatio * 0.01f));
					mockStatus.def = mockStatus.def + (maxStatus.def * (awakenBoost.defRatio * 0.01f));
				}
			}

			// Rounding to four decimals before rounding up drops float noise from the summed
			// increments, so 150.00001 becomes 150 rather than 151.
			var ret = new CommonStatus
			{
				hp = Mathf.CeilToInt(Mathf.Round(mockStatus.hp * 10000) / 10000),
				ap = Mathf.CeilToInt(Mathf.Round(mockStatus.ap * 10000) / 10000),
				atk = Mathf.CeilToInt(Mathf.Round(mockStatus.atk * 10000) / 10000),
				def = Mathf.CeilToInt(Mathf.Round(mockStatus.def * 10000) / 10000),
				hpRecovery = mockStatus.hpRecovery,
				auraRecovery = mockStatus.auraRecovery,
				criticalRate = mockStatus.criticalRate,
				movingSpeed = mockStatus.movingSpeed
			};

			return ret;
		}

		public static CommonStatus CalculateStatus(SkillCardSetting master, int level)
		{
			var baseStatus = new CommonStatus
			{
				hp = master.baseHp.Value,
				ap = master.baseAuraPoint.Value,
				atk = master.baseAttack.Value,
				def = master.baseDefense.Value,
			};

			var maxStatus = new CommonStatus
			{
				hp = master.maxHp.Value,
				ap = master.maxAuraPoint.Value,
				atk = master.maxAttack.Value,
				def = master.maxDefense.Value,
			};

			// Only hp, ap, atk and def are set, so every other field of the result is zero.
			return CalculateStatus(baseStatus, maxStatus, level, master.classification.GetLimitLevel());
		}
	}
}

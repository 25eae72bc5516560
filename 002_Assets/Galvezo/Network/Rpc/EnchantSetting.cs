/*
 * Holds one enchant definition as a serializable record and gives it value equality. EqualsValue
 * compares every property in turn and stops at the first difference. The nested
 * EnchantSettingEqualityComparer exposes that check to hashed collections and LINQ. It hashes on
 * EnchantID alone, so settings that are equal by value always land in the same bucket.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class EnchantSetting
	{
		[SerializeInfo("EnchantID", false)]
		public string EnchantID
		{
			get;
			set;
		}

		[SerializeInfo("EnchantName", false)]
		public string EnchantName
		{
			get;
			set;
		}

		[SerializeInfo("Category", false)]
		public EnchantCategory Category
		{
			get;
			set;
		}

		[SerializeInfo("TimeDisable", false)]
		public Boolean TimeDisable
		{
			get;
			set;
		}

		[SerializeInfo("EffectiveTime", false)]
		public float EffectiveTime
		{
			get;
			set;
		}

		[SerializeInfo("EffectiveValue", false)]
		public float EffectiveValue
		{
			get;
			set;
		}

		[SerializeInfo("OverwriteLv", false)]
		public Int32 OverwriteLv
		{
			get;
			set;
		}

		[SerializeInfo("MiniIconID", false)]
		public string MiniIconID
		{
			get;
			set;
		}

		[SerializeInfo("StartEffectID", false)]
		public string StartEffectID
		{
			get;
			set;
		}

		[SerializeInfo("DuringEffectID", false)]
		public string DuringEffectID
		{
			get;
			set;
		}

		[SerializeInfo("IsDisplayBattleUI", false)]
		public Boolean IsDisplayBattleUI
		{
			get;
			set;
		}

		[SerializeInfo("IsCondition", false)]
		public Boolean IsCondition
		{
			get;
			set;
		}

		[SerializeInfo("Conditions", false)]
		public List<EnchantCondition> Conditions
		{
			get;
			set;
		}

		[SerializeInfo("ConditionOperator", false)]
		public EnchantConditionOperator ConditionOperator
		{
			get;
			set;
		}

		
		/// <summary>
		/// Returns true only when all fourteen properties match, and enchantSetting must be
		/// non-null because its first property read would throw otherwise. Strings compare by
		/// content with ==, and the two floats compare exactly, so EffectiveTime values of 1.5f and
		/// 1.5000002f count as different.
		/// </summary>
		public bool EqualsValue(EnchantSetting enchantSetting)
		{
			if (this.EnchantID != enchantSetting.EnchantID)
			{
				return false;
			}
			if (this.EnchantName != enchantSetting.EnchantName)
			{
				return false;
			}
			if (this.Category != enchantSetting.Category)
			{
				return false;
			}
			if (this.TimeDisable != enchantSetting.TimeDisable)
			{
				return false;
			}
			if (this.EffectiveTime != enchantSetting.EffectiveTime)
			{
				return false;
			}
			if (this.EffectiveValue != enchantSetting.EffectiveValue)
			{
				return false;
			}
			if (this.OverwriteLv != enchantSetting.OverwriteLv)
			{
				return false;
			}
			if (this.MiniIconID != enchantSetting.MiniIconID)
			{
				return false;
			}
			if (this.StartEffectID != enchantSetting.StartEffectID)
			{
				return false;
			}
			if (this.DuringEffectID != enchantSetting.DuringEffectID)
			{
				return false;
			}
			if (this.IsDisplayBattleUI != enchantSetting.IsDisplayBattleUI)
			{
				return false;
			}
			if (this.IsCondition != enchantSetting.IsCondition)
			{
				return false;
			}
			// Two null lists count as equal, and a null on only one side is a mismatch. Otherwise
			// SequenceEqual requires the same length and element order, and it compares elements
			// with EnchantCondition's default equality.
			if (this.Conditions == null)
			{
				if (enchantSetting.Conditions != null)
				{
					return false;
				}
			}
			else
			{
				if (enchantSetting.Conditions == null)
				{
					return false;
				}
				if (!this.Conditions.SequenceEqual(enchantSetting.Conditions))
				{
					return false;
				}
			}
			if (this.ConditionOperator != enchantSetting.ConditionOperator)
			{
				return false;
			}
			return true;
		}

		public class EnchantSettingEqualityComparer : EqualityComparer<EnchantSetting>
		{
			/// <summary>
			/// Delegates to v1.EqualsValue, so v1 and v2 must both be non-null.
			/// </summary>
			public override bool Equals(EnchantSetting v1, EnchantSetting v2)
			{
				return v1.EqualsValue(v2);
			}
			/// <summary>
			/// Using only EnchantID stays consistent with Equals, because EqualsValue already
			/// requires matching ids. A null id hashes to 0. Two settings with the same id but
			/// different EffectiveValue share a hash but compare unequal.
			/// </summary>
			public override int GetHashCode(EnchantSetting enchantSetting)
			{
				return enchantSetting.EnchantID == null ? 0 : enchantSetting.EnchantID.GetHashCode();
			}
		}
	}
}

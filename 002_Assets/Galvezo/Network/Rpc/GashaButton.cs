/*
 * Describes one button of a gasha entry, with its flags, counts and up to two currencies, and
 * gives it value equality. EqualsValue compares the scalar fields first and then each currency
 * through GashaCurrency.EqualsValue. Gasha.EqualsValue uses the nested comparer to match button
 * lists element by element.
 */
using Galvezo.Network.MsgPack;
using System.Collections.Generic;

namespace Galvezo.Network.Rpc
{
	public class GashaButton
	{
		[SerializeInfo("Castable", false)]
		public bool Castable { get; set; }
		[SerializeInfo("DailyOnceOnly", false)]
		public bool DailyOnceOnly { get; set; }
		[SerializeInfo("TotalCastCount", false)]
		public int TotalCastCount { get; set; }
		[SerializeInfo("SpecialLotCount", false)]
		public int SpecialLotCount { get; set; }
		[SerializeInfo("MainCurrency", false)]
		public GashaCurrency MainCurrency { get; set; }
		[SerializeInfo("SubCurrency", false)]
		public GashaCurrency SubCurrency { get; set; }
		public bool EqualsValue(GashaButton gashaButton)
		{
			if (this.Castable != gashaButton.Castable) return false;
			if (this.DailyOnceOnly != gashaButton.DailyOnceOnly) return false;
			if (this.TotalCastCount != gashaButton.TotalCastCount) return false;
			if (this.SpecialLotCount != gashaButton.SpecialLotCount) return false;
			// A currency present on one side only makes the buttons unequal; two null currencies
			// count as equal and skip the nested check.
			if (this.MainCurrency == null && gashaButton.MainCurrency != null) return false;
			if (this.MainCurrency != null)
			{
				if (gashaButton.MainCurrency == null)
				{
					return false;
				}
				if (!this.MainCurrency.EqualsValue(gashaButton.MainCurrency)) return false;
			}
			if (this.SubCurrency == null && gashaButton.SubCurrency != null) return false;
			if (this.SubCurrency != null)
			{
				if (gashaButton.SubCurrency == null)
				{
					return false;
				}
				if (!this.SubCurrency.EqualsValue(gashaButton.SubCurrency)) return false;
			}
			return true;
		}
		public class GashaButtonEqualityComparer : EqualityComparer<GashaButton>
		{
			public override bool Equals(GashaButton v1, GashaButton v2)
			{
				return v1.EqualsValue(v2);
			}
			public override int GetHashCode(GashaButton gashaButton)
			{
				// TotalCastCount is part of EqualsValue, so buttons that compare equal always hash
				// alike; buttons that differ only in other fields collide.
				return gashaButton.TotalCastCount.GetHashCode();
			}
		}
	}
}

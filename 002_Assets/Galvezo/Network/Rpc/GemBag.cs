/*
 * Wraps a single FreeGems count. Two bags are equal exactly when the counts match, and the
 * comparer hashes that same count, so equal bags share a hash.
 */
using Galvezo.Network.MsgPack;
using System.Collections.Generic;

namespace Galvezo.Network.Rpc
{
	public class GemBag
	{
		[SerializeInfo("FreeGems", false)]
		public int FreeGems { get; set; }
		public bool EqualsValue(GemBag gemBag)
		{
			if (this.FreeGems != gemBag.FreeGems) return false;
			return true;
		}
		public class GemBagEqualityComparer : EqualityComparer<GemBag>
		{
			public override bool Equals(GemBag v1, GemBag v2)
			{
				return v1.EqualsValue(v2);
			}
			public override int GetHashCode(GemBag gemBag)
			{
				return gemBag.FreeGems.GetHashCode();
			}
		}
	}
}

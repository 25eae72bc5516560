/*
 * Pairs a Result reward with a PieceResult reward and compares both through Reward.EqualsValue.
 * Two nulls count as equal, and a null on one side only makes the rewards unequal.
 */
using Galvezo.Network.MsgPack;
using System.Collections.Generic;

namespace Galvezo.Network.Rpc
{
	public class GashaReward
	{
		[SerializeInfo("Result", false)]
		public Reward Result { get; set; }
		[SerializeInfo("PieceResult", false)]
		public Reward PieceResult { get; set; }
		public bool EqualsValue(GashaReward gashaReward)
		{
			if (this.Result == null && gashaReward.Result != null) return false;
			if (this.Result != null)
			{
				if (gashaReward.Result == null)
				{
					return false;
				}
				if (!this.Result.EqualsValue(gashaReward.Result)) return false;
			}
			if (this.PieceResult == null && gashaReward.PieceResult != null) return false;
			if (this.PieceResult != null)
			{
				if (gashaReward.PieceResult == null)
				{
					return false;
				}
				if (!this.PieceResult.EqualsValue(gashaReward.PieceResult)) return false;
			}
			return true;
		}
		public class GashaRewardEqualityComparer : EqualityComparer<GashaReward>
		{
			public override bool Equals(GashaReward v1, GashaReward v2)
			{
				return v1.EqualsValue(v2);
			}
			public override int GetHashCode(GashaReward gashaReward)
			{
				// Every reward hashes to 0, which stays consistent with EqualsValue but puts all
				// instances in one bucket, so hashed lookups compare each entry in turn.
				return 0;
			}
		}
	}
}

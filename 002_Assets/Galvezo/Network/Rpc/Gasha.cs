/*
 * Holds one gasha entry as received over RPC, each property bound to a same-named key through
 * SerializeInfo, and gives it value equality. EqualsValue checks the fields in declaration order
 * and returns false at the first difference. The nested GashaEqualityComparer hands off to
 * EqualsValue so the type can serve LINQ and hashed collections.
 */
using Galvezo.Network.MsgPack;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galvezo.Network.Rpc
{

	public class Gasha
	{
		[SerializeInfo("Id", false)]
		public string Id { get; set; }
		[SerializeInfo("CastLimitCount", false)]
		public System.Nullable<int> CastLimitCount { get; set; }
		[SerializeInfo("Newer", false)]
		public bool Newer { get; set; }
		[SerializeInfo("EndAt", false)]
		public System.Nullable<long> EndAt { get; set; }
		[SerializeInfo("Buttons", false)]
		public List<GashaButton> Buttons { get; set; }
		[SerializeInfo("PickupSkillCardIds", false)]
		public List<string> PickupSkillCardIds { get; set; }
		[SerializeInfo("Banner", false)]
		public string Banner { get; set; }
		[SerializeInfo("BannerLinkId", false)]
		public string BannerLinkId { get; set; }
		/// <summary>
		/// Throws if gasha is null. Strings and nullable numbers compare by value, with two nulls
		/// equal and a null against a value unequal.
		/// </summary>
		public bool EqualsValue(Gasha gasha)
		{
			if (this.Id != gasha.Id) return false;
			if (this.CastLimitCount != gasha.CastLimitCount) return false;
			if (this.Newer != gasha.Newer) return false;
			if (this.EndAt != gasha.EndAt) return false;
			if (this.Buttons == null && gasha.Buttons != null) return false;
			if (this.Buttons != null)
			{
				if (gasha.Buttons == null)
				{
					return false;
				}
				// Order matters here: buttons [A, B] against [B, A] fail even though both lists
				// hold the same buttons.
				if (!this.Buttons.SequenceEqual(gasha.Buttons, new GashaButton.GashaButtonEqualityComparer())) return false;
			}
			if (this.PickupSkillCardIds == null && gasha.PickupSkillCardIds != null) return false;
			if (this.PickupSkillCardIds != null)
			{
				if (gasha.PickupSkillCardIds == null)
				{
					return false;
				}
				if (!this.PickupSkillCardIds.SequenceEqual(gasha.PickupSkillCardIds)) return false;
			}
			if (this.Banner != gasha.Banner) return false;
			if (this.BannerLinkId != gasha.BannerLinkId) return false;
			return true;
		}
		public class GashaEqualityComparer : EqualityComparer<Gasha>
		{
			public override bool Equals(Gasha v1, Gasha v2)
			{
				return v1.EqualsValue(v2);
			}
			public override int GetHashCode(Gasha gasha)
			{
				// Hashes only Id, which EqualsValue also requires to match, so equal entries share
				// a hash; a null Id gives 0.
				return gasha.Id == null ? 0 : gasha.Id.GetHashCode();
			}
		}
	}
}

/*
 * Holds one currency cost as Type, Id and Count, which EqualsValue compares field by field. The
 * nested comparer hands off to EqualsValue and hashes on Id alone, returning 0 when Id is null.
 */
using Galvezo.Network.MsgPack;
using System;
using System.Collections.Generic;

namespace Galvezo.Network.Rpc
{

	public class GashaCurrency
	{
		[SerializeInfo("Type", false)]
		public string Type { get; set; }
		[SerializeInfo("Id", false)]
		public string Id { get; set; }
		[SerializeInfo("Count", false)]
		public int Count { get; set; }
		public bool EqualsValue(GashaCurrency gashaCurrency)
		{
			// Throws if gashaCurrency is null; strings compare by value, so two null Ids count as
			// equal.
			if (this.Type != gashaCurrency.Type) return false;
			if (this.Id != gashaCurrency.Id) return false;
			if (this.Count != gashaCurrency.Count) return false;
			return true;
		}
		public class GashaCurrencyEqualityComparer : EqualityComparer<GashaCurrency>
		{
			public override bool Equals(GashaCurrency v1, GashaCurrency v2)
			{
				return v1.EqualsValue(v2);
			}
			public override int GetHashCode(GashaCurrency gashaCurrency)
			{
				return gashaCurrency.Id == null ? 0 : gashaCurrency.Id.GetHashCode();
			}
		}
	}
}

/*
 * Records a player id together with the character ids that player used, and gives the record value
 * equality. The nested comparer hashes PlayerId only, which is consistent because EqualsValue also
 * requires PlayerId to match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class FinishedPlayerInfo
	{
		[SerializeInfo("PlayerId", false)]
		public Int32 PlayerId
		{
			get;
			set;
		}

		[SerializeInfo("CharacterIds", false)]
		public List<string> CharacterIds
		{
			get;
			set;
		}

		
		public bool EqualsValue(FinishedPlayerInfo finishedPlayerInfo)
		{
			if (this.PlayerId != finishedPlayerInfo.PlayerId)
			{
				return false;
			}
			// Null lists match each other, and a null on only one side is a mismatch. Otherwise
			// SequenceEqual is order-sensitive and compares strings by content, so ["a","b"] and
			// ["b","a"] are unequal.
			if (this.CharacterIds == null)
			{
				if (finishedPlayerInfo.CharacterIds != null)
				{
					return false;
				}
			}
			else
			{
				if (finishedPlayerInfo.CharacterIds == null)
				{
					return false;
				}
				if (!this.CharacterIds.SequenceEqual(finishedPlayerInfo.CharacterIds))
				{
					return false;
				}
			}
			return true;
		}

		public class FinishedPlayerInfoEqualityComparer : EqualityComparer<FinishedPlayerInfo>
		{
			public override bool Equals(FinishedPlayerInfo v1, FinishedPlayerInfo v2)
			{
				// Delegates to v1.EqualsValue, so both arguments must be non-null.
				return v1.EqualsValue(v2);
			}
			public override int GetHashCode(FinishedPlayerInfo finishedPlayerInfo)
			{
				return finishedPlayerInfo.PlayerId.GetHashCode();
			}
		}
	}
}

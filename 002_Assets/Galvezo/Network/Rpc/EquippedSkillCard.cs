/*
 * Pairs a SkillCard with its Order slot and gives the pair value equality. EqualsValue checks
 * Order first, then compares the cards through SkillCard's own EqualsValue. The nested comparer
 * hashes on Order alone, which matches because equal entries must share Order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class EquippedSkillCard
	{
		[SerializeInfo("Order", false)]
		public Int32 Order
		{
			get;
			set;
		}

		[SerializeInfo("Card", false)]
		public SkillCard Card
		{
			get;
			set;
		}

		
		public bool EqualsValue(EquippedSkillCard equippedSkillCard)
		{
			if (this.Order != equippedSkillCard.Order)
			{
				return false;
			}
			// Two null cards match, and a null on one side only is a mismatch, which also keeps
			// EqualsValue from being called on a null card.
			if (this.Card == null)
			{
				if (equippedSkillCard.Card != null)
				{
					return false;
				}
			}
			else
			{
				if (equippedSkillCard.Card == null)
				{
					return false;
				}
				if (!this.Card.EqualsValue(equippedSkillCard.Card))
				{
					return false;
				}
			}
			return true;
		}

		public class EquippedSkillCardEqualityComparer : EqualityComparer<EquippedSkillCard>
		{
			public override bool Equals(EquippedSkillCard v1, EquippedSkillCard v2)
			{
				// v1 and v2 must be non-null, since v1 is dereferenced and EqualsValue reads
				// v2.Order immediately.
				return v1.EqualsValue(v2);
			}
			public override int GetHashCode(EquippedSkillCard equippedSkillCard)
			{
				return equippedSkillCard.Order.GetHashCode();
			}
		}
	}
}

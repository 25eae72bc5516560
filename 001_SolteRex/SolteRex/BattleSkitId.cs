/*
 * Wraps a string that may be null as an identifier compared by value. Equality, the == operator
 * and hashing all key on Value: two null Values are equal, and a null Value hashes to 0. Ordering
 * uses string.Compare, which puts a null Value before any string. A null argument sorts below this
 * instance.
 */
using System;

namespace SolteRex
{
	public sealed class BattleSkitId : ICloneable, IComparable<BattleSkitId>, IEquatable<BattleSkitId>
	{
		public string Value { get; private set; }

		public BattleSkitId()
		{
			this.Value = null;
		}

		public BattleSkitId(string x)
		{
			this.Value = x;
		}

		public object Clone()
		{
			return new BattleSkitId(Value);
		}

		public override string ToString()
		{
			return Value ?? string.Empty;
		}

		public Int32 CompareTo(BattleSkitId o)
		{
			if (object.ReferenceEquals(o, null)) {
				return 1;
			}

			return string.Compare(this.Value, o.Value);
		}

		public override int GetHashCode()
		{
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override bool Equals(object o)
		{
			if (o is BattleSkitId) {
				return Equals((BattleSkitId) o);
			} else {
				return false;
			}
		}

		public bool Equals(BattleSkitId o)
		{
			if (object.ReferenceEquals(o, null)) {
				return false;
			}
			return string.Equals(this.Value, o.Value);
		}

		//-----------------------------------------------------------------------
		// オペレータ
		//-----------------------------------------------------------------------

		public static bool operator ==(BattleSkitId x, BattleSkitId y)
		{
			// Two separate instances with the same Value are equal. A null reference never equals
			// an instance, even one whose Value is null.
			return object.ReferenceEquals(x, y) || (
				!object.ReferenceEquals(x, null)
				&& !object.ReferenceEquals(y, null)
				&& x.Value == y.Value
			);
		}

		public static bool operator !=(BattleSkitId x, BattleSkitId y)
		{
			return !(x == y);
		}

	} // sealed class BattleSkitId
} // namespace SolteRex

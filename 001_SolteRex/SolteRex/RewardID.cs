/*
 * Wraps one string as a typed identifier that is equal, hashed and ordered by its text, with ==
 * and != overloaded the same way.
 */
using System;

namespace SolteRex {
	public sealed class RewardID :
		ICloneable,
		IComparable<RewardID>,
		IEquatable<RewardID> {
		public string Value { get; private set; }

		public RewardID() {
			Value = null;
		}

		public RewardID(string x) {
			Value = x;
		}

		/// <summary>
		/// Hands the same string to a new instance; the clone Equals the original and has the same
		/// hash.
		/// </summary>
		public object Clone() {
			return new RewardID(Value);
		}

		public override string ToString() {
			return Value ?? string.Empty;
		}

		public int CompareTo(RewardID o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return string.Compare(Value, o.Value);
		}

		public override int GetHashCode() {
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is RewardID ? Equals((RewardID)o) : false;
		}

		public bool Equals(RewardID o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return string.Equals(Value, o.Value);
		}

		public static bool operator ==(RewardID x, RewardID y) {
			return object.ReferenceEquals(x, y) ||
				!object.ReferenceEquals(x, null) &&
				!object.ReferenceEquals(y, null) &&
				x.Value == y.Value;
		}

		/// <summary>
		/// Negates ==, so x != y is always the opposite of x == y, two nulls included.
		/// </summary>
		public static bool operator !=(RewardID x, RewardID y) {
			return !(x == y);
		}
	}
}

/*
 * Wraps one string as its own identifier type, with equality, hashing and ordering taken from that
 * string alone.
 */
using System;

namespace SolteRex {
	public sealed class AffiliatedGroupId :
		ICloneable,
		IComparable<AffiliatedGroupId>,
		IEquatable<AffiliatedGroupId> {
		public string Value { get; private set; }

		public AffiliatedGroupId(string x) {
			Value = x;
		}

		public object Clone() {
			return new AffiliatedGroupId(Value);
		}

		public override string ToString() {
			return Value ?? string.Empty;
		}

		public int CompareTo(AffiliatedGroupId o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return string.Compare(Value, o.Value);
		}

		public override int GetHashCode() {
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is AffiliatedGroupId ? Equals((AffiliatedGroupId)o) : false;
		}

		/// <summary>
		/// No operator == is declared, so a == b compares references; this method compares Value,
		/// and two null Values count as equal.
		/// </summary>
		public bool Equals(AffiliatedGroupId o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return string.Equals(Value, o.Value);
		}
	}
}

/*
 * Wraps one string as a typed identifier whose Equals, GetHashCode and CompareTo all defer to the
 * wrapped text.
 */
using System;

namespace SolteRex {
	public sealed class AffiliatedPersonId :
		ICloneable,
		IComparable<AffiliatedPersonId>,
		IEquatable<AffiliatedPersonId> {
		public string Value { get; private set; }

		public AffiliatedPersonId(string x) {
			Value = x;
		}

		public object Clone() {
			return new AffiliatedPersonId(Value);
		}

		public override string ToString() {
			return Value ?? string.Empty;
		}

		/// <summary>
		/// A null argument gives 1, so instances sort after null; string.Compare then orders by the
		/// current culture, with a null Value before any text.
		/// </summary>
		public int CompareTo(AffiliatedPersonId o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return string.Compare(Value, o.Value);
		}

		public override int GetHashCode() {
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is AffiliatedPersonId ? Equals((AffiliatedPersonId)o) : false;
		}

		public bool Equals(AffiliatedPersonId o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return string.Equals(Value, o.Value);
		}
	}
}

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
			return Value.ToString();
		}

		public int CompareTo(AffiliatedPersonId o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return Value.CompareTo(o.Value);
		}

		public override int GetHashCode() {
			return Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is AffiliatedPersonId ? Equals((AffiliatedPersonId)o) : false;
		}

		public bool Equals(AffiliatedPersonId o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return Value.Equals(o.Value);
		}
	}
}

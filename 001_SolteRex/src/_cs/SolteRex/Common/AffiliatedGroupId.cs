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
			return Value.ToString();
		}

		public int CompareTo(AffiliatedGroupId o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return Value.CompareTo(o.Value);
		}

		public override int GetHashCode() {
			return Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is AffiliatedGroupId ? Equals((AffiliatedGroupId)o) : false;
		}

		public bool Equals(AffiliatedGroupId o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return Value.Equals(o.Value);
		}
	}
}

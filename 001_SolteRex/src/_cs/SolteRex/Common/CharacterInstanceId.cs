using System;

namespace SolteRex {
	public sealed class CharacterInstanceId :
		ICloneable,
		IComparable<CharacterInstanceId>,
		IEquatable<CharacterInstanceId> {
		public string Value { get; private set; }

		public CharacterInstanceId() {
			Value = null;
		}

		public CharacterInstanceId(string x) {
			Value = x;
		}

		public object Clone() {
			return new CharacterInstanceId(Value);
		}

		public override string ToString() {
			return Value.ToString();
		}

		public int CompareTo(CharacterInstanceId o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return Value.CompareTo(o.Value);
		}

		public override int GetHashCode() {
			return Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is CharacterInstanceId ? Equals((CharacterInstanceId)o) : false;
		}

		public bool Equals(CharacterInstanceId o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return Value.Equals(o.Value);
		}

		public static bool operator ==(CharacterInstanceId x, CharacterInstanceId y) {
			return object.ReferenceEquals(x, y) ||
				!object.ReferenceEquals(x, null) &&
				!object.ReferenceEquals(y, null) &&
				x.Value == y.Value;
		}

		public static bool operator !=(CharacterInstanceId x, CharacterInstanceId y) {
			return !(x == y);
		}
	}
}

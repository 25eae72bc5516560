using System;

namespace SolteRex {
	public sealed class CharacterMasterId :
		ICloneable,
		IComparable<CharacterMasterId>,
		IEquatable<CharacterMasterId> {
		public string Value { get; private set; }

		public CharacterMasterId(string x) {
			Value = x;
		}

		public object Clone() {
			return new CharacterMasterId(Value);
		}

		public override string ToString() {
			return Value.ToString();
		}

		public int CompareTo(CharacterMasterId o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return Value.CompareTo(o.Value);
		}

		public override int GetHashCode() {
			return Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is CharacterMasterId ? Equals((CharacterMasterId)o) : false;
		}

		public bool Equals(CharacterMasterId o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return Value.Equals(o.Value);
		}
	}
}

/*
 * Wraps one string as a typed identifier with value equality, ordering by the text, and == and !=
 * operators that also compare the text.
 */
using System;

namespace SolteRex {
	public sealed class CharacterInstanceId :
		ICloneable,
		IComparable<CharacterInstanceId>,
		IEquatable<CharacterInstanceId> {
		public string Value { get; private set; }

		/// <summary>
		/// Leaves Value null; ToString then returns an empty string, while Equals still tells this
		/// apart from an instance holding "".
		/// </summary>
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
			return Value ?? string.Empty;
		}

		public int CompareTo(CharacterInstanceId o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return string.Compare(Value, o.Value);
		}

		public override int GetHashCode() {
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is CharacterInstanceId ? Equals((CharacterInstanceId)o) : false;
		}

		public bool Equals(CharacterInstanceId o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return string.Equals(Value, o.Value);
		}

		/// <summary>
		/// True for the same reference or two nulls; one null side gives false, e.g. null == new
		/// CharacterInstanceId(null) is false.
		/// </summary>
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

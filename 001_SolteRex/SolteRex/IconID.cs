/*
 * Wraps one string as a typed identifier with value equality, text ordering and == and !=
 * operators; the parameterless constructor leaves Value null.
 */
using System;
using System.Runtime.CompilerServices;

namespace SolteRex {
	public sealed class IconID :
		ICloneable,
		IComparable<IconID>,
		IEquatable<IconID> {
		public string Value { get; private set; }

		public IconID() {
			Value = null;
		}

		public IconID(string x) {
			Value = x;
		}

		public object Clone() {
			return new IconID(Value);
		}

		public override string ToString() {
			return Value ?? string.Empty;
		}

		public int CompareTo(IconID o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return string.Compare(Value, o.Value);
		}

		public override int GetHashCode() {
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is IconID ? Equals((IconID)o) : false;
		}

		public bool Equals(IconID o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return string.Equals(Value, o.Value);
		}

		/// <summary>
		/// Compares with string ==, which is ordinal: two null references are equal, one null side
		/// is not, and two instances with equal text are equal.
		/// </summary>
		public static bool operator ==(IconID x, IconID y) {
			return object.ReferenceEquals(x, y) ||
				!object.ReferenceEquals(x, null) &&
				!object.ReferenceEquals(y, null) &&
				x.Value == y.Value;
		}

		/// <summary>
		/// Defined as the negation of == so the pair cannot disagree.
		/// </summary>
		public static bool operator !=(IconID x, IconID y) {
			return !(x == y);
		}
	}
}

/*
 * Wraps one string in a value type so it can be compared, hashed, ordered and tested with == and
 * != by its text; default(GokuiId) holds a null Value.
 */
using System;
using System.Runtime.CompilerServices;

namespace SolteRex {
	public struct GokuiId :
		ICloneable,
		IComparable<GokuiId>,
		IEquatable<GokuiId> {
		public string Value { get; private set; }

		/// <summary>
		/// Chaining to this() zero-initialises the struct, so under the definite-assignment rules
		/// for structs the auto-property setter may be called here.
		/// </summary>
		public GokuiId(string x) : this() {
			Value = x;
		}

		public object Clone() {
			return new GokuiId(Value);
		}

		public override string ToString() {
			return Value ?? string.Empty;
		}

		public int CompareTo(GokuiId o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return string.Compare(Value, o.Value);
		}

		/// <summary>
		/// A null Value hashes to 0, matching Equals, which treats two null Values as equal.
		/// </summary>
		public override int GetHashCode() {
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is GokuiId ? Equals((GokuiId)o) : false;
		}

		public bool Equals(GokuiId o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return string.Equals(Value, o.Value);
		}

		public static bool operator ==(GokuiId x, GokuiId y) {
			return object.ReferenceEquals(x, y) ||
				!object.ReferenceEquals(x, null) &&
				!object.ReferenceEquals(y, null) &&
				x.Value == y.Value;
		}

		public static bool operator !=(GokuiId x, GokuiId y) {
			return !(x == y);
		}
	}
}

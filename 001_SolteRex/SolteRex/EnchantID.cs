/*
 * Wraps one string as a typed identifier, comparable and equatable by that string; a parameterless
 * constructor gives an instance with a null Value.
 */
using System;

namespace SolteRex {
	public sealed class EnchantID :
		ICloneable,
		IComparable<EnchantID>,
		IEquatable<EnchantID> {
		public string Value { get; private set; }

		public EnchantID() {
			Value = null;
		}

		public EnchantID(string x) {
			Value = x;
		}

		public object Clone() {
			return new EnchantID(Value);
		}

		/// <summary>
		/// Maps a null Value to an empty string, so new EnchantID() and new EnchantID("") print
		/// alike but are not Equal.
		/// </summary>
		public override string ToString() {
			return Value ?? string.Empty;
		}

		public int CompareTo(EnchantID o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return string.Compare(Value, o.Value);
		}

		public override int GetHashCode() {
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is EnchantID ? Equals((EnchantID)o) : false;
		}

		public bool Equals(EnchantID o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return string.Equals(Value, o.Value);
		}
	}
}

/*
 * Wraps one string as a typed identifier whose identity, hash and sort order all come from Value,
 * which may be null.
 */
using System;

namespace SolteRex {
	public sealed class EnchantInstanceID :
		ICloneable,
		IComparable<EnchantInstanceID>,
		IEquatable<EnchantInstanceID> {
		public string Value { get; private set; }

		public EnchantInstanceID() {
			Value = null;
		}

		public EnchantInstanceID(string x) {
			Value = x;
		}

		public object Clone() {
			return new EnchantInstanceID(Value);
		}

		public override string ToString() {
			return Value ?? string.Empty;
		}

		public int CompareTo(EnchantInstanceID o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return string.Compare(Value, o.Value);
		}

		public override int GetHashCode() {
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is EnchantInstanceID ? Equals((EnchantInstanceID)o) : false;
		}

		/// <summary>
		/// Uses ordinal string.Equals, so "a" and "A" differ; with no operator == declared, the ==
		/// sign on two instances compares only references.
		/// </summary>
		public bool Equals(EnchantInstanceID o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return string.Equals(Value, o.Value);
		}
	}
}

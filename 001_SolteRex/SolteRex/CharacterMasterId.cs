/*
 * Wraps one string as a typed identifier; Equals and GetHashCode agree, since equal Values give
 * equal hashes and a null Value hashes to 0.
 */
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

		/// <summary>
		/// Returns a new wrapper around the same string; Value has a private setter used only by
		/// the constructor, so the two never diverge.
		/// </summary>
		public object Clone() {
			return new CharacterMasterId(Value);
		}

		public override string ToString() {
			return Value ?? string.Empty;
		}

		public int CompareTo(CharacterMasterId o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return string.Compare(Value, o.Value);
		}

		public override int GetHashCode() {
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is CharacterMasterId ? Equals((CharacterMasterId)o) : false;
		}

		public bool Equals(CharacterMasterId o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return string.Equals(Value, o.Value);
		}
	}
}

/*
 * Wraps one string as a typed identifier; its parameterless constructor gives a null Value, which
 * ToString prints as an empty string.
 */
using System;

namespace SolteRex {
	public sealed class NormalAttackID :
		ICloneable,
		IComparable<NormalAttackID>,
		IEquatable<NormalAttackID> {
		public string Value { get; private set; }

		public NormalAttackID() {
			Value = null;
		}

		public NormalAttackID(string x) {
			Value = x;
		}

		public object Clone() {
			return new NormalAttackID(Value);
		}

		public override string ToString() {
			return Value ?? string.Empty;
		}

		public int CompareTo(NormalAttackID o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return string.Compare(Value, o.Value);
		}

		public override int GetHashCode() {
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is NormalAttackID ? Equals((NormalAttackID)o) : false;
		}

		/// <summary>
		/// Two instances are equal when their Values match ordinally, two null Values included; a
		/// null argument gives false.
		/// </summary>
		public bool Equals(NormalAttackID o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return string.Equals(Value, o.Value);
		}
	}
}

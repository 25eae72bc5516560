/*
 * Wraps one string as a typed identifier with equality, hashing and ordering by that string.
 */
using System;

namespace SolteRex {
	public sealed class SkillActionID :
		ICloneable,
		IComparable<SkillActionID>,
		IEquatable<SkillActionID> {
		public string Value { get; private set; }

		public SkillActionID(string x) {
			Value = x;
		}

		public object Clone() {
			return new SkillActionID(Value);
		}

		public override string ToString() {
			return Value ?? string.Empty;
		}

		public int CompareTo(SkillActionID o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return string.Compare(Value, o.Value);
		}

		public override int GetHashCode() {
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is SkillActionID ? Equals((SkillActionID)o) : false;
		}

		/// <summary>
		/// Compares Value ordinally, and two null Values are equal; since no operator == exists,
		/// use this rather than == to compare two instances by text.
		/// </summary>
		public bool Equals(SkillActionID o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return string.Equals(Value, o.Value);
		}
	}
}

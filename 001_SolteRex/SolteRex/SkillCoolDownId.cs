/*
 * Wraps one string as a typed identifier; the parameterless constructor sets Value to null, which
 * hashes to 0 and prints as empty.
 */
using System;

namespace SolteRex {
	public sealed class SkillCoolDownId :
		ICloneable,
		IComparable<SkillCoolDownId>,
		IEquatable<SkillCoolDownId> {
		public string Value { get; private set; }

		public SkillCoolDownId() {
			Value = null;
		}

		public SkillCoolDownId(string x) {
			Value = x;
		}

		public object Clone() {
			return new SkillCoolDownId(Value);
		}

		public override string ToString() {
			return Value ?? string.Empty;
		}

		/// <summary>
		/// Returns 1 for a null argument; otherwise uses culture-sensitive string.Compare, in which
		/// a null Value sorts before text.
		/// </summary>
		public int CompareTo(SkillCoolDownId o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return string.Compare(Value, o.Value);
		}

		public override int GetHashCode() {
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is SkillCoolDownId ? Equals((SkillCoolDownId)o) : false;
		}

		public bool Equals(SkillCoolDownId o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return string.Equals(Value, o.Value);
		}
	}
}

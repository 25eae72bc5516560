/*
 * Wraps one string as a typed identifier with value equality and ordering, plus a parameterless
 * constructor for a null Value.
 */
using System;

namespace SolteRex {
	public sealed class SkillCooperativeId :
		ICloneable,
		IComparable<SkillCooperativeId>,
		IEquatable<SkillCooperativeId> {
		public string Value { get; private set; }

		public SkillCooperativeId() {
			Value = null;
		}

		public SkillCooperativeId(string x) {
			Value = x;
		}

		public object Clone() {
			return new SkillCooperativeId(Value);
		}

		public override string ToString() {
			return Value ?? string.Empty;
		}

		public int CompareTo(SkillCooperativeId o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return string.Compare(Value, o.Value);
		}

		public override int GetHashCode() {
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is SkillCooperativeId ? Equals((SkillCooperativeId)o) : false;
		}

		/// <summary>
		/// Matches Values ordinally, with null equal to null; == has no overload here, so it
		/// compares references instead.
		/// </summary>
		public bool Equals(SkillCooperativeId o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return string.Equals(Value, o.Value);
		}
	}
}

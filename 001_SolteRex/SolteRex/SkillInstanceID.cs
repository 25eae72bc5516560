/*
 * Wraps one string as a typed identifier with value equality and ordering; the parameterless
 * constructor leaves Value null.
 */
using System;

namespace SolteRex {
	public sealed class SkillInstanceID :
		ICloneable,
		IComparable<SkillInstanceID>,
		IEquatable<SkillInstanceID> {
		public string Value { get; private set; }

		public SkillInstanceID() {
			Value = null;
		}

		public SkillInstanceID(string x) {
			Value = x;
		}

		public object Clone() {
			return new SkillInstanceID(Value);
		}

		public override string ToString() {
			return Value ?? string.Empty;
		}

		/// <summary>
		/// Returns 1 for a null argument; otherwise uses string.Compare under the current culture,
		/// with null Values sorting first.
		/// </summary>
		public int CompareTo(SkillInstanceID o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return string.Compare(Value, o.Value);
		}

		public override int GetHashCode() {
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is SkillInstanceID ? Equals((SkillInstanceID)o) : false;
		}

		/// <summary>
		/// With no operator == declared, compare instances with this method, not ==.
		/// </summary>
		public bool Equals(SkillInstanceID o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return string.Equals(Value, o.Value);
		}
	}
}

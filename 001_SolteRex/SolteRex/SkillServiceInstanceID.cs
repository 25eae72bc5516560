/*
 * Wraps one string as a typed identifier whose Equals, GetHashCode and CompareTo all derive from
 * the wrapped string.
 */
using System;

namespace SolteRex {
	public sealed class SkillServiceInstanceID :
		ICloneable,
		IComparable<SkillServiceInstanceID>,
		IEquatable<SkillServiceInstanceID> {
		public string Value { get; private set; }

		public SkillServiceInstanceID() {
			Value = null;
		}

		public SkillServiceInstanceID(string x) {
			Value = x;
		}

		public object Clone() {
			return new SkillServiceInstanceID(Value);
		}

		public override string ToString() {
			return Value ?? string.Empty;
		}

		public int CompareTo(SkillServiceInstanceID o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return string.Compare(Value, o.Value);
		}

		/// <summary>
		/// Equal Values give equal hashes, which keeps dictionary and set lookups in line with
		/// Equals; a null Value hashes to 0.
		/// </summary>
		public override int GetHashCode() {
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is SkillServiceInstanceID ? Equals((SkillServiceInstanceID)o) : false;
		}

		/// <summary>
		/// With no operator == declared, == compares references; this method compares text.
		/// </summary>
		public bool Equals(SkillServiceInstanceID o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return string.Equals(Value, o.Value);
		}
	}
}

/*
 * Wraps one string as a typed identifier that is equal, hashed and ordered by that string, with
 * null allowed as Value.
 */
using System;

namespace SolteRex {
	public sealed class SkillLaunchInstanceID :
		ICloneable,
		IComparable<SkillLaunchInstanceID>,
		IEquatable<SkillLaunchInstanceID> {
		public string Value { get; private set; }

		public SkillLaunchInstanceID() {
			Value = null;
		}

		public SkillLaunchInstanceID(string x) {
			Value = x;
		}

		public object Clone() {
			return new SkillLaunchInstanceID(Value);
		}

		/// <summary>
		/// Null and empty Values both print as "", yet Equals still tells them apart.
		/// </summary>
		public override string ToString() {
			return Value ?? string.Empty;
		}

		public int CompareTo(SkillLaunchInstanceID o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return string.Compare(Value, o.Value);
		}

		public override int GetHashCode() {
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is SkillLaunchInstanceID ? Equals((SkillLaunchInstanceID)o) : false;
		}

		/// <summary>
		/// Compares text ordinally; a null argument is never equal.
		/// </summary>
		public bool Equals(SkillLaunchInstanceID o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return string.Equals(Value, o.Value);
		}
	}
}

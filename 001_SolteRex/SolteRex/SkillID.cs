/*
 * Wraps one string as a typed identifier that is compared, hashed and ordered by its text, with ==
 * and != overloaded to compare that text too.
 */
using System;

namespace SolteRex {
	public sealed class SkillID :
		ICloneable,
		IComparable<SkillID>,
		IEquatable<SkillID> {
		public string Value { get; private set; }

		public SkillID() {
			Value = null;
		}

		public SkillID(string x) {
			Value = x;
		}

		public object Clone() {
			return new SkillID(Value);
		}

		public override string ToString() {
			return Value ?? string.Empty;
		}

		public int CompareTo(SkillID o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return string.Compare(Value, o.Value);
		}

		public override int GetHashCode() {
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is SkillID ? Equals((SkillID)o) : false;
		}

		public bool Equals(SkillID o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return string.Equals(Value, o.Value);
		}

		/// <summary>
		/// True for the same reference or for equal text on two non-null instances; e.g. new
		/// SkillID(null) == new SkillID(null) is true, because null == null holds for strings.
		/// </summary>
		public static bool operator ==(SkillID x, SkillID y) {
			return object.ReferenceEquals(x, y) ||
				!object.ReferenceEquals(x, null) &&
				!object.ReferenceEquals(y, null) &&
				x.Value == y.Value;
		}

		public static bool operator !=(SkillID x, SkillID y) {
			return !(x == y);
		}
	}
}

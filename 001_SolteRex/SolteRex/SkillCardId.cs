/*
 * Wraps one string as a typed identifier that is equal, hashed and ordered by the string.
 */
using System;

namespace SolteRex {
	public sealed class SkillCardId :
		ICloneable,
		IComparable<SkillCardId>,
		IEquatable<SkillCardId> {
		public string Value { get; private set; }

		public SkillCardId(string x) {
			Value = x;
		}

		public object Clone() {
			return new SkillCardId(Value);
		}

		public override string ToString() {
			return Value ?? string.Empty;
		}

		public int CompareTo(SkillCardId o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return string.Compare(Value, o.Value);
		}

		public override int GetHashCode() {
			return Value == null ? 0 : Value.GetHashCode();
		}

		/// <summary>
		/// Any other type, or null, gives false, so mixing identifier types never counts as equal;
		/// a SkillCardId goes to the typed overload.
		/// </summary>
		public override bool Equals(object o) {
			return o is SkillCardId ? Equals((SkillCardId)o) : false;
		}

		public bool Equals(SkillCardId o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return string.Equals(Value, o.Value);
		}
	}
}

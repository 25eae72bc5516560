/*
 * Wraps one string as a typed identifier whose Equals, GetHashCode, CompareTo and == and !=
 * operators all act on the wrapped text.
 */
using System;
using System.Runtime.CompilerServices;

namespace SolteRex {
	public sealed class SkillCardCategoryId :
		ICloneable,
		IComparable<SkillCardCategoryId>,
		IEquatable<SkillCardCategoryId> {
		public string Value { get; private set; }

		public SkillCardCategoryId(string x) {
			Value = x;
		}

		public object Clone() {
			return new SkillCardCategoryId(Value);
		}

		public override string ToString() {
			return Value ?? string.Empty;
		}

		/// <summary>
		/// Orders a null argument before every instance by returning 1, then defers to
		/// string.Compare; e.g. "a" sorts before "b".
		/// </summary>
		public int CompareTo(SkillCardCategoryId o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return string.Compare(Value, o.Value);
		}

		public override int GetHashCode() {
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is SkillCardCategoryId ? Equals((SkillCardCategoryId)o) : false;
		}

		public bool Equals(SkillCardCategoryId o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return string.Equals(Value, o.Value);
		}

		/// <summary>
		/// Short-circuits on the same reference, then requires both sides to be non-null and equal
		/// by ordinal string ==.
		/// </summary>
		public static bool operator ==(SkillCardCategoryId x, SkillCardCategoryId y) {
			return object.ReferenceEquals(x, y) ||
				!object.ReferenceEquals(x, null) &&
				!object.ReferenceEquals(y, null) &&
				x.Value == y.Value;
		}

		public static bool operator !=(SkillCardCategoryId x, SkillCardCategoryId y) {
			return !(x == y);
		}
	}
}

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
			return Value.ToString();
		}

		public int CompareTo(SkillCardCategoryId o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return Value.CompareTo(o.Value);
		}

		public override int GetHashCode() {
			return Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is SkillCardCategoryId ? Equals((SkillCardCategoryId)o) : false;
		}

		public bool Equals(SkillCardCategoryId o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return Value.Equals(o.Value);
		}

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

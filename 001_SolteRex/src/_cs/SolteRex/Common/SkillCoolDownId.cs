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
			return Value.ToString();
		}

		public int CompareTo(SkillCoolDownId o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return Value.CompareTo(o.Value);
		}

		public override int GetHashCode() {
			return Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is SkillCoolDownId ? Equals((SkillCoolDownId)o) : false;
		}

		public bool Equals(SkillCoolDownId o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return Value.Equals(o.Value);
		}
	}
}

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
			return Value.ToString();
		}

		public int CompareTo(SkillCardId o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return Value.CompareTo(o.Value);
		}

		public override int GetHashCode() {
			return Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is SkillCardId ? Equals((SkillCardId)o) : false;
		}

		public bool Equals(SkillCardId o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return Value.Equals(o.Value);
		}
	}
}

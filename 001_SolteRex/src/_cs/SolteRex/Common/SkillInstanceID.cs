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
			return Value.ToString();
		}

		public int CompareTo(SkillInstanceID o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return Value.CompareTo(o.Value);
		}

		public override int GetHashCode() {
			return Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is SkillInstanceID ? Equals((SkillInstanceID)o) : false;
		}

		public bool Equals(SkillInstanceID o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return Value.Equals(o.Value);
		}
	}
}

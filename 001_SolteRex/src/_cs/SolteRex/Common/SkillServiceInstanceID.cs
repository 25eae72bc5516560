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
			return Value.ToString();
		}

		public int CompareTo(SkillServiceInstanceID o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return Value.CompareTo(o.Value);
		}

		public override int GetHashCode() {
			return Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is SkillServiceInstanceID ? Equals((SkillServiceInstanceID)o) : false;
		}

		public bool Equals(SkillServiceInstanceID o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return Value.Equals(o.Value);
		}
	}
}

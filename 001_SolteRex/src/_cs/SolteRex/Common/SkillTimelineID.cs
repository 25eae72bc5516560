using System;
using System.Runtime.CompilerServices;

namespace SolteRex {
	public sealed class SkillTimelineID :
		ICloneable,
		IComparable<SkillTimelineID>,
		IEquatable<SkillTimelineID> {
		public string Value { get; private set; }

		public SkillTimelineID() {
			Value = null;
		}

		public SkillTimelineID(string x) {
			Value = x;
		}

		public object Clone() {
			return new SkillTimelineID(Value);
		}

		public override string ToString() {
			return Value.ToString();
		}

		public int CompareTo(SkillTimelineID o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return Value.CompareTo(o.Value);
		}

		public override int GetHashCode() {
			return Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is SkillTimelineID ? Equals((SkillTimelineID)o) : false;
		}

		public bool Equals(SkillTimelineID o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return Value.Equals(o.Value);
		}

		public static bool operator ==(SkillTimelineID x, SkillTimelineID y) {
			return object.ReferenceEquals(x, y) ||
				!object.ReferenceEquals(x, null) &&
				!object.ReferenceEquals(y, null) &&
				x.Value == y.Value;
		}

		public static bool operator !=(SkillTimelineID x, SkillTimelineID y) {
			return !(x == y);
		}
	}
}

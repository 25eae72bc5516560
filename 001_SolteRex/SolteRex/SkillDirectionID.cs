/*
 * Wraps one string as a typed identifier whose Equals, hash and ordering follow that string.
 */
using System;

namespace SolteRex {
	public sealed class SkillDirectionID :
		ICloneable,
		IComparable<SkillDirectionID>,
		IEquatable<SkillDirectionID> {
		public string Value { get; private set; }

		public SkillDirectionID(string x) {
			Value = x;
		}

		/// <summary>
		/// Creates a separate instance over the same text: it is Equal to the original but is a
		/// different reference, so == on the two is false.
		/// </summary>
		public object Clone() {
			return new SkillDirectionID(Value);
		}

		public override string ToString() {
			return Value ?? string.Empty;
		}

		public int CompareTo(SkillDirectionID o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return string.Compare(Value, o.Value);
		}

		public override int GetHashCode() {
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is SkillDirectionID ? Equals((SkillDirectionID)o) : false;
		}

		public bool Equals(SkillDirectionID o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return string.Equals(Value, o.Value);
		}
	}
}

/*
 * Wraps one string as a typed identifier with value equality, hashing, ordering, and == and !=
 * operators that follow the wrapped text.
 */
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
			return Value ?? string.Empty;
		}

		/// <summary>
		/// Non-null instances sort after a null argument; otherwise uses culture-sensitive
		/// string.Compare, with a null Value first.
		/// </summary>
		public int CompareTo(SkillTimelineID o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return string.Compare(Value, o.Value);
		}

		public override int GetHashCode() {
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is SkillTimelineID ? Equals((SkillTimelineID)o) : false;
		}

		public bool Equals(SkillTimelineID o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return string.Equals(Value, o.Value);
		}

		/// <summary>
		/// The same reference, two nulls included, gives true; if only one side is null the result
		/// is false before Value is read.
		/// </summary>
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

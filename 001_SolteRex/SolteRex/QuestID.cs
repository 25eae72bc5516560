/*
 * Wraps one string as a typed identifier, with a parameterless constructor that leaves Value null
 * and == and != operators matching Equals.
 */
using System;

namespace SolteRex {
	public sealed class QuestID :
		ICloneable,
		IComparable<QuestID>,
		IEquatable<QuestID> {
		public string Value { get; private set; }

		public QuestID() {
			Value = null;
		}

		public QuestID(string x) {
			Value = x;
		}

		public object Clone() {
			return new QuestID(Value);
		}

		public override string ToString() {
			return Value ?? string.Empty;
		}

		/// <summary>
		/// Returns 1 for null so instances sort after it; otherwise uses culture-aware
		/// string.Compare, where two null Values give 0.
		/// </summary>
		public int CompareTo(QuestID o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return string.Compare(Value, o.Value);
		}

		public override int GetHashCode() {
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is QuestID ? Equals((QuestID)o) : false;
		}

		public bool Equals(QuestID o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return string.Equals(Value, o.Value);
		}

		/// <summary>
		/// When x is null and y is not, both the reference test and the null check fail, so the
		/// result is false.
		/// </summary>
		public static bool operator ==(QuestID x, QuestID y) {
			return object.ReferenceEquals(x, y) ||
				!object.ReferenceEquals(x, null) &&
				!object.ReferenceEquals(y, null) &&
				x.Value == y.Value;
		}

		public static bool operator !=(QuestID x, QuestID y) {
			return !(x == y);
		}
	}
}

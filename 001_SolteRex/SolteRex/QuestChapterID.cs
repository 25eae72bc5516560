/*
 * Wraps one string as a typed identifier that is compared, hashed and ordered by that string, with
 * == and != following the same rule.
 */
using System;

namespace SolteRex {
	public sealed class QuestChapterID :
		ICloneable,
		IComparable<QuestChapterID>,
		IEquatable<QuestChapterID> {
		public string Value { get; private set; }

		public QuestChapterID(string x) {
			Value = x;
		}

		public object Clone() {
			return new QuestChapterID(Value);
		}

		public override string ToString() {
			return Value ?? string.Empty;
		}

		public int CompareTo(QuestChapterID o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return string.Compare(Value, o.Value);
		}

		/// <summary>
		/// Keeps the hash consistent with Equals: equal text hashes alike, and a null Value hashes
		/// to 0.
		/// </summary>
		public override int GetHashCode() {
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is QuestChapterID ? Equals((QuestChapterID)o) : false;
		}

		public bool Equals(QuestChapterID o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return string.Equals(Value, o.Value);
		}

		/// <summary>
		/// The same reference, including two nulls, gives true; otherwise both must be non-null and
		/// hold text that is equal when compared ordinally.
		/// </summary>
		public static bool operator ==(QuestChapterID x, QuestChapterID y) {
			return object.ReferenceEquals(x, y) ||
				!object.ReferenceEquals(x, null) &&
				!object.ReferenceEquals(y, null) &&
				x.Value == y.Value;
		}

		public static bool operator !=(QuestChapterID x, QuestChapterID y) {
			return !(x == y);
		}
	}
}

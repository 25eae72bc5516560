/*
 * Wraps one string as a typed identifier whose Equals, hash, ordering and == and != operators all
 * follow the wrapped text.
 */
using System;

namespace SolteRex {
	public sealed class MessageId :
		ICloneable,
		IComparable<MessageId>,
		IEquatable<MessageId> {
		public string Value { get; private set; }

		public MessageId(string x) {
			Value = x;
		}

		/// <summary>
		/// Builds a new wrapper around the same string, so the clone is Equal to the original but
		/// is not the same reference.
		/// </summary>
		public object Clone() {
			return new MessageId(Value);
		}

		public override string ToString() {
			return Value ?? string.Empty;
		}

		public int CompareTo(MessageId o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return string.Compare(Value, o.Value);
		}

		public override int GetHashCode() {
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is MessageId ? Equals((MessageId)o) : false;
		}

		public bool Equals(MessageId o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return string.Equals(Value, o.Value);
		}

		/// <summary>
		/// Checks reference identity first, which also makes null == null true; otherwise both
		/// sides must be non-null with the same text.
		/// </summary>
		public static bool operator ==(MessageId x, MessageId y) {
			return object.ReferenceEquals(x, y) ||
				!object.ReferenceEquals(x, null) &&
				!object.ReferenceEquals(y, null) &&
				x.Value == y.Value;
		}

		public static bool operator !=(MessageId x, MessageId y) {
			return !(x == y);
		}
	}
}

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

		public object Clone() {
			return new MessageId(Value);
		}

		public override string ToString() {
			return Value.ToString();
		}

		public int CompareTo(MessageId o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return Value.CompareTo(o.Value);
		}

		public override int GetHashCode() {
			return Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is MessageId ? Equals((MessageId)o) : false;
		}

		public bool Equals(MessageId o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return Value.Equals(o.Value);
		}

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

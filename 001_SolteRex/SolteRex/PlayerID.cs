/*
 * Wraps one string as a typed identifier with value equality, text ordering, and == and != that
 * agree with Equals; Value may be null.
 */
using System;
using System.Runtime.CompilerServices;

namespace SolteRex {
	public sealed class PlayerID :
		ICloneable,
		IComparable<PlayerID>,
		IEquatable<PlayerID> {
		public string Value { get; private set; }

		public PlayerID() {
			Value = null;
		}

		public PlayerID(string x) {
			Value = x;
		}

		public object Clone() {
			return new PlayerID(Value);
		}

		public override string ToString() {
			return Value ?? string.Empty;
		}

		/// <summary>
		/// Any instance sorts after a null argument; two instances then order by culture-sensitive
		/// string.Compare of their Values.
		/// </summary>
		public int CompareTo(PlayerID o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return string.Compare(Value, o.Value);
		}

		public override int GetHashCode() {
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is PlayerID ? Equals((PlayerID)o) : false;
		}

		public bool Equals(PlayerID o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return string.Equals(Value, o.Value);
		}

		/// <summary>
		/// Example: new PlayerID("p") == new PlayerID("p") is true although the references differ,
		/// since the texts match.
		/// </summary>
		public static bool operator ==(PlayerID x, PlayerID y) {
			return object.ReferenceEquals(x, y) ||
				!object.ReferenceEquals(x, null) &&
				!object.ReferenceEquals(y, null) &&
				x.Value == y.Value;
		}

		public static bool operator !=(PlayerID x, PlayerID y) {
			return !(x == y);
		}
	}
}

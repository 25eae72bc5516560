/*
 * Wraps one string as a typed identifier that is equal, hashed and ordered by its text, with ==
 * and != overloaded to match Equals.
 */
using System;
using System.Runtime.CompilerServices;

namespace SolteRex {
	public sealed class MasteryId :
		ICloneable,
		IComparable<MasteryId>,
		IEquatable<MasteryId> {
		public string Value { get; private set; }

		public MasteryId(string x) {
			Value = x;
		}

		public object Clone() {
			return new MasteryId(Value);
		}

		public override string ToString() {
			return Value ?? string.Empty;
		}

		/// <summary>
		/// Returns 1 for a null argument; otherwise string.Compare uses the current culture, and a
		/// null Value sorts first, so null comes before "a".
		/// </summary>
		public int CompareTo(MasteryId o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return string.Compare(Value, o.Value);
		}

		/// <summary>
		/// Equal Values yield equal hashes, and a null Value yields 0.
		/// </summary>
		public override int GetHashCode() {
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is MasteryId ? Equals((MasteryId)o) : false;
		}

		public bool Equals(MasteryId o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return string.Equals(Value, o.Value);
		}

		public static bool operator ==(MasteryId x, MasteryId y) {
			return object.ReferenceEquals(x, y) ||
				!object.ReferenceEquals(x, null) &&
				!object.ReferenceEquals(y, null) &&
				x.Value == y.Value;
		}

		public static bool operator !=(MasteryId x, MasteryId y) {
			return !(x == y);
		}
	}
}

/*
 * Wraps one string as a typed identifier with value equality and ordering; the parameterless
 * constructor gives a null Value.
 */
using System;

namespace SolteRex {
	public sealed class SkitID :
		ICloneable,
		IComparable<SkitID>,
		IEquatable<SkitID> {
		public string Value { get; private set; }

		public SkitID() {
			Value = null;
		}

		public SkitID(string x) {
			Value = x;
		}

		public object Clone() {
			return new SkitID(Value);
		}

		public override string ToString() {
			return Value ?? string.Empty;
		}

		public int CompareTo(SkitID o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return string.Compare(Value, o.Value);
		}

		public override int GetHashCode() {
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is SkitID ? Equals((SkitID)o) : false;
		}

		/// <summary>
		/// Matches the two Values ordinally, with null matching null; a null argument returns
		/// false.
		/// </summary>
		public bool Equals(SkitID o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return string.Equals(Value, o.Value);
		}
	}
}

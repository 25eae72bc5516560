using System;

namespace SolteRex {
	public sealed class EnchantInstanceID :
		ICloneable,
		IComparable<EnchantInstanceID>,
		IEquatable<EnchantInstanceID> {
		public string Value { get; private set; }

		public EnchantInstanceID() {
			Value = null;
		}

		public EnchantInstanceID(string x) {
			Value = x;
		}

		public object Clone() {
			return new EnchantInstanceID(Value);
		}

		public override string ToString() {
			return Value.ToString();
		}

		public int CompareTo(EnchantInstanceID o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return Value.CompareTo(o.Value);
		}

		public override int GetHashCode() {
			return Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is EnchantInstanceID ? Equals((EnchantInstanceID)o) : false;
		}

		public bool Equals(EnchantInstanceID o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return Value.Equals(o.Value);
		}
	}
}

/*
 * Wraps an int as a value type with equality, hashing, ordering, <=, >= and + all worked on that
 * int; default(GokuiPoint) has Value 0.
 */
using System;
using System.Runtime.CompilerServices;

namespace SolteRex {
	public struct GokuiPoint :
		ICloneable,
		IComparable<GokuiPoint>,
		IEquatable<GokuiPoint> {
		public int Value { get; private set; }

		public GokuiPoint(Int32 x) : this() {
			Value = x;
		}

		public object Clone() {
			return new GokuiPoint(Value);
		}

		public override string ToString() {
			return Value.ToString();
		}

		public int CompareTo(GokuiPoint o) {
			if (object.ReferenceEquals(o, null))
				return 1;
			return Value.CompareTo(o.Value);
		}

		public override int GetHashCode() {
			return Value.GetHashCode();
		}

		public override bool Equals(object o) {
			return o is GokuiPoint ? Equals((GokuiPoint)o) : false;
		}

		public bool Equals(GokuiPoint o) {
			if (object.ReferenceEquals(o, null))
				return false;
			return Value.Equals(o.Value);
		}

		public static bool operator <=(GokuiPoint x, GokuiPoint y) {
			return object.ReferenceEquals(x, null) ||
				x.CompareTo(y) <= 0;
		}

		/// <summary>
		/// Swaps the operands and reuses &lt;=, so x &gt;= y holds when y.CompareTo(x) &lt;= 0;
		/// e.g. 5 &gt;= 3, since 3 compares below 5.
		/// </summary>
		public static bool operator >=(GokuiPoint x, GokuiPoint y) {
			return y <= x;
		}

		/// <summary>
		/// Adds with plain int addition, so overflow follows the build's checked setting; 2 + 3
		/// gives a GokuiPoint of 5.
		/// </summary>
		public static GokuiPoint operator +(GokuiPoint x, GokuiPoint y) {
			return new GokuiPoint(x.Value + y.Value);
		}
	}
}

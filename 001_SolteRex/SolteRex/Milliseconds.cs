/*
 * Wraps an Int64 count in a class whose Value cannot be set from outside, with equality, ordering
 * and hashing all based on that count. A parameterless instance holds 0. In CompareTo a null
 * argument sorts below any instance, and Equals never treats a null argument as equal.
 */
using System;

namespace SolteRex
{
	public sealed class Milliseconds : ICloneable, IComparable<Milliseconds>, IEquatable<Milliseconds>
	{
		public Int64 Value { get; private set; }

		public Milliseconds()
		{
			this.Value = 0;
		}

		public Milliseconds(Int64 x)
		{
			this.Value = x;
		}

		public object Clone()
		{
			return new Milliseconds(Value);
		}

		public override string ToString()
		{
			return Value.ToString();
		}

		public Int32 CompareTo(Milliseconds o)
		{
			if (object.ReferenceEquals(o, null)) {
				return 1;
			}

			return this.Value.CompareTo(o.Value);
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}

		public override bool Equals(object o)
		{
			if (o is Milliseconds) {
				return Equals((Milliseconds) o);
			} else {
				return false;
			}
		}

		public bool Equals(Milliseconds o)
		{
			if (object.ReferenceEquals(o, null)) {
				return false;
			}
			return this.Value.Equals(o.Value);
		}

	} // sealed class Milliseconds
} // namespace SolteRex

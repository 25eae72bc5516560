/*
 * Wraps a float as a struct whose equality, ordering and hashing all come from float's own Equals,
 * CompareTo and GetHashCode, and a default Degree holds 0. Because float.Equals and
 * float.CompareTo treat NaN as equal to NaN, two NaN Degrees are equal here and CompareTo returns
 * 0 for them.
 */
using System;

namespace SolteRex
{
	public struct Degree : ICloneable, IComparable<Degree>, IEquatable<Degree>
	{
		public float Value { get; private set; }

		public Degree(float x)
			: this()
		{
			this.Value = x;
		}

		public object Clone()
		{
			return new Degree(Value);
		}

		public override string ToString()
		{
			return Value.ToString();
		}

		public Int32 CompareTo(Degree o)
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
			if (o is Degree) {
				return Equals((Degree) o);
			} else {
				return false;
			}
		}

		public bool Equals(Degree o)
		{
			if (object.ReferenceEquals(o, null)) {
				return false;
			}
			return this.Value.Equals(o.Value);
		}

	} // struct Degree
} // namespace SolteRex

using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif

namespace SolteRex {
    public sealed class Ap
        : ICloneable, IComparable<Ap>, IEquatable<Ap> {

        public Ap() {
            Value = 0;
        }

        public Ap(int x) {
            Value = x;
        }

        public int Value { get; private set; }

        #region ICloneable

        public object Clone() {
            return new Ap(Value);
        }

        #endregion

        #region Object

        public override string ToString() {
            return Value.ToString();
        }

        #endregion

        #region IComparable<<Ap>>
        public int CompareTo(Ap  o) {
            if (object.ReferenceEquals(o, null)) {
                return 1;
            }
            return Value.CompareTo(o.Value);
        }
        #endregion

        #region IEquatable<Ap>

        public override int GetHashCode() {
            return Value.GetHashCode();
        }

        public override bool Equals(object o) {
            return (o is Ap) && Equals((Ap)o);
        }

        public bool Equals(Ap o) {
            return !object.ReferenceEquals(o, null) && Value.Equals(o.Value);
        }

        #endregion
    }
}

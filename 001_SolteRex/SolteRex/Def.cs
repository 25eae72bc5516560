using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif


namespace SolteRex {
    public sealed class Def
        : ICloneable, IComparable<Def>, IEquatable<Def> {

        public Def(long x) {
            Value = x;
        }

        public long Value { get; private set; }

        #region ICloneable

        public object Clone() {
            return new Def(Value);
        }

        #endregion

        #region Object

        public override string ToString() {
            return Value.ToString();
        }

        #endregion

        #region IComparable<<Def>>
        public int CompareTo(Def  o) {
            if (object.ReferenceEquals(o, null)) {
                return 1;
            }
            return Value.CompareTo(o.Value);
        }
        #endregion

        #region IEquatable<Def>

        public override int GetHashCode() {
            return Value.GetHashCode();
        }

        public override bool Equals(object o) {
            return (o is Def) && Equals((Def)o);
        }

        public bool Equals(Def o) {
            return !object.ReferenceEquals(o, null) && Value.Equals(o.Value);
        }

        #endregion
    }
}

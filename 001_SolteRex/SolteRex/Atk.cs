using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif

namespace SolteRex {
    public sealed class Atk
        : ICloneable, IComparable<Atk>, IEquatable<Atk> {

        public Atk(long x) {
            Value = x;
        }

        public long Value { get; private set; }

        #region ICloneable

        public object Clone() {
            return new Atk(Value);
        }

        #endregion

        #region Object

        public override string ToString() {
            return Value.ToString();
        }

        #endregion

        #region IComparable<<Atk>>
        public int CompareTo(Atk  o) {
            if (object.ReferenceEquals(o, null)) {
                return 1;
            }
            return Value.CompareTo(o.Value);
        }
        #endregion

        #region IEquatable<Atk>

        public override int GetHashCode() {
            return Value.GetHashCode();
        }

        public override bool Equals(object o) {
            return (o is Atk) && Equals((Atk)o);
        }

        public bool Equals(Atk o) {
            return !object.ReferenceEquals(o, null) && Value.Equals(o.Value);
        }

        #endregion
    }
}

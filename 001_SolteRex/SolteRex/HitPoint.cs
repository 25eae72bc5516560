using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif

namespace SolteRex {
    public sealed class HitPoint
        : ICloneable, IComparable<HitPoint>, IEquatable<HitPoint> {

        public HitPoint() {
            Value = 0;
        }

        public HitPoint(int x) {
            Value = x;
        }

        public int Value { get; private set; }

        #region ICloneable

        public object Clone() {
            return new HitPoint(Value);
        }

        #endregion

        #region Object

        public override string ToString() {
            return Value.ToString();
        }

        #endregion

        #region IComparable<<HitPoint>>
        public int CompareTo(HitPoint  o) {
            if (object.ReferenceEquals(o, null)) {
                return 1;
            }
            return Value.CompareTo(o.Value);
        }
        #endregion

        #region IEquatable<HitPoint>

        public override int GetHashCode() {
            return Value.GetHashCode();
        }

        public override bool Equals(object o) {
            return (o is HitPoint) && Equals((HitPoint)o);
        }

        public bool Equals(HitPoint o) {
            return !object.ReferenceEquals(o, null) && Value.Equals(o.Value);
        }

        #endregion
    }
}

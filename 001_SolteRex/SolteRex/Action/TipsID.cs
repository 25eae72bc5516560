using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif

namespace SolteRex.Action {
    public sealed class TipsID
        : ICloneable, IComparable<TipsID>, IEquatable<TipsID> {

        public TipsID(string x) {
            Value = x;
        }

        public string Value { get; private set; }

        #region ICloneable

        public object Clone() {
            return new TipsID(Value);
        }

        #endregion

        #region Object

        public override string ToString() {
            return Value ?? string.Empty;
        }

        #endregion

        #region IComparable<<TipsID>>
        public int CompareTo(TipsID  o) {
            if (object.ReferenceEquals(o, null)) {
                return 1;
            }
            return string.Compare(Value, o.Value);
        }
        #endregion

        #region IEquatable<TipsID>

        public override int GetHashCode() {
            return Value == null ? 0 : Value.GetHashCode();
        }

        public override bool Equals(object o) {
            return (o is TipsID) && Equals((TipsID)o);
        }

        public bool Equals(TipsID o) {
            return !object.ReferenceEquals(o, null) && string.Equals(Value, o.Value);
        }

        #endregion
    }
}

using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif

namespace SolteRex.Action {
    public sealed class AiGroupId
        : ICloneable, IComparable<AiGroupId>, IEquatable<AiGroupId> {

        public AiGroupId(string x) {
            Value = x;
        }

        public string Value { get; private set; }

        #region ICloneable

        public object Clone() {
            return new AiGroupId(Value);
        }

        #endregion

        #region Object

        public override string ToString() {
            return Value.ToString();
        }

        #endregion

        #region IComparable<<AiGroupId>>
        public int CompareTo(AiGroupId  o) {
            if (object.ReferenceEquals(o, null)) {
                return 1;
            }
            return Value.CompareTo(o.Value);
        }
        #endregion

        #region IEquatable<AiGroupId>

        public override int GetHashCode() {
            return Value.GetHashCode();
        }

        public override bool Equals(object o) {
            return (o is AiGroupId) && Equals((AiGroupId)o);
        }

        public bool Equals(AiGroupId o) {
            return !object.ReferenceEquals(o, null) && Value.Equals(o.Value);
        }

        #endregion
    }
}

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
            return Value ?? string.Empty;
        }

        #endregion

        #region IComparable<<AiGroupId>>
        public int CompareTo(AiGroupId  o) {
            if (object.ReferenceEquals(o, null)) {
                return 1;
            }
            return string.Compare(Value, o.Value);
        }
        #endregion

        #region IEquatable<AiGroupId>

        public override int GetHashCode() {
            return Value == null ? 0 : Value.GetHashCode();
        }

        public override bool Equals(object o) {
            return (o is AiGroupId) && Equals((AiGroupId)o);
        }

        public bool Equals(AiGroupId o) {
            return !object.ReferenceEquals(o, null) && string.Equals(Value, o.Value);
        }

        #endregion
    }
}

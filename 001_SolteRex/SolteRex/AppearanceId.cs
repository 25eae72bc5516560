using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif

namespace SolteRex {
    public sealed class AppearanceId
        : ICloneable, IComparable<AppearanceId>, IEquatable<AppearanceId> {

        public AppearanceId(string x) {
            Value = x;
        }

        public string Value { get; private set; }

        #region ICloneable

        public object Clone() {
            return new AppearanceId(Value);
        }

        #endregion

        #region Object

        public override string ToString() {
            return Value ?? string.Empty;
        }

        #endregion

        #region IComparable<<AppearanceId>>
        public int CompareTo(AppearanceId  o) {
            if (object.ReferenceEquals(o, null)) {
                return 1;
            }
            return string.Compare(Value, o.Value);
        }
        #endregion

        #region IEquatable<AppearanceId>

        public override int GetHashCode() {
            return Value == null ? 0 : Value.GetHashCode();
        }

        public override bool Equals(object o) {
            return (o is AppearanceId) && Equals((AppearanceId)o);
        }

        public bool Equals(AppearanceId o) {
            return !object.ReferenceEquals(o, null) && string.Equals(Value, o.Value);
        }

        #endregion

        #region Comparable

        public static bool operator==(AppearanceId x, AppearanceId y) {
            return object.ReferenceEquals(x, y) || (!object.ReferenceEquals(x, null) && !object.ReferenceEquals(y, null) && x.Value == y.Value);
        }

        public static bool operator!=(AppearanceId x, AppearanceId y) {
            return !(x == y);
        }

        #endregion
    }
}

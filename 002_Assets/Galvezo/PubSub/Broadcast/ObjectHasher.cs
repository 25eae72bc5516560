/*
 * Wraps an object so hash sets compare it by reference: hashing uses RuntimeHelpers.GetHashCode
 * and equality uses ReferenceEquals, so two distinct objects that are equal by value stay separate
 * entries. Implementing IEquatable on a struct lets HashSet's default comparer call the typed
 * Equals without boxing.
 */
using System;
using System.Runtime.CompilerServices;

namespace Galvezo.PubSub.Broadcast
{
    struct ObjectHasher : IEquatable<ObjectHasher>
    {
        public readonly object Target;

        public ObjectHasher(object target)
        {
            this.Target = target;
        }
        
        /// <summary>
        /// Compares Target with the argument itself, not with the argument's Target, so a bare
        /// target object matches here.
        /// </summary>
        public override bool Equals(object obj)
        {
            return object.ReferenceEquals(Target, obj);
        }

        /// <summary>
        /// 当該メソッドはフラグメントアロケーションを発生させないオーバーロードメソッドである
        /// </summary>
        public bool Equals(ObjectHasher other)
        {
            // Routes to the object overload with the other Target, which gives a reference
            // comparison of the two targets.
            return Equals(other.Target);
        }

        public override int GetHashCode()
        {
            // Identity hash that ignores any GetHashCode override on the target, keeping it
            // consistent with ReferenceEquals.
            return RuntimeHelpers.GetHashCode(Target);
        }

        public static bool operator ==(ObjectHasher lhv, ObjectHasher rhv)
        {
            return lhv.Equals(rhv);
        }

        public static bool operator !=(ObjectHasher lhv, ObjectHasher rhv)
        {
            return !(lhv == rhv);
        }
    }

    struct ObjectHasher<T> : IEquatable<ObjectHasher<T>> where T : class
    {
        public readonly T Target;

        public ObjectHasher(T target)
        {
            this.Target = target;
        }

        public override bool Equals(object obj)
        {
            return object.ReferenceEquals(Target, obj);
        }

        /// <summary>
        /// 当該メソッドはフラグメントアロケーションを発生させないオーバーロードメソッドである
        /// </summary>
        public bool Equals(ObjectHasher<T> other)
        {
            return object.ReferenceEquals(Target, other.Target);
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(Target);
        }

        public static bool operator ==(ObjectHasher<T> lhv, ObjectHasher<T> rhv)
        {
            return lhv.Equals(rhv);
        }

        public static bool operator !=(ObjectHasher<T> lhv, ObjectHasher<T> rhv)
        {
            return !(lhv == rhv);
        }
    }
}

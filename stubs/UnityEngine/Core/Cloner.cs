// Stand-in engine bookkeeping (no Unity counterpart): Object.Instantiate's copy of a GameObject hierarchy, with references into the copied hierarchy re-pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		const int MaxDepth = 10;

		static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static readonly Dictionary<Type, bool> s_Plain = new Dictionary<Type, bool>();

		sealed class Context
		{
			internal readonly Dictionary<object, object> Map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			internal readonly Dictionary<object, object> Copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
		}

		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, bool hasPose, Vector3 position, Quaternion rotation)
		{
			if ((object)original == null || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			var source = original as GameObject;
			var component = original as Component;
			if (source == null && component != null) source = component.m_GameObject;
			if (source == null)
			{
				var copy = original.CloneObject();
				copy.name = original.name + "(Clone)";
				return copy;
			}

			var ctx = new Context();
			var clones = new List<Component>();
			var root = CloneTree(source, ctx, clones);
			root.m_Name = source.m_Name + "(Clone)";
			var rootTransform = root.m_Transform;
			var sourceTransform = source.m_Transform;

			if (parent != null)
			{
				rootTransform.m_Parent = parent;
				parent.m_Children.Add(rootTransform);
			}
			else Registry.AddRoot(root);
			if (hasPose)
			{
				rootTransform.position = position;
				rootTransform.rotation = rotation;
			}
			else if (worldPositionStays)
			{
				rootTransform.position = sourceTransform.position;
				rootTransform.rotation = sourceTransform.rotation;
			}

			foreach (var c in clones) RemapFields(c, c.GetType(), ctx, 0);
			if (root.activeInHierarchy) Lifecycle.ActiveChanged(root, true);

			object result;
			return ctx.Map.TryGetValue(original, out result) ? (Object)result : root;
		}

		static GameObject CloneTree(GameObject source, Context ctx, List<Component> clones)
		{
			var st = source.m_Transform;
			var copy = new GameObject(source.m_Name, st.GetType());
			copy.m_ActiveSelf = source.m_ActiveSelf;
			copy.layer = source.layer;
			copy.tag = source.tag;
			copy.hideFlags = source.hideFlags;
			var ct = copy.m_Transform;
			ct.m_LocalPosition = st.m_LocalPosition;
			ct.m_LocalRotation = st.m_LocalRotation;
			ct.m_LocalScale = st.m_LocalScale;
			var sr = st as RectTransform;
			var cr = ct as RectTransform;
			if (sr != null)
			{
				cr.m_AnchorMin = sr.m_AnchorMin;
				cr.m_AnchorMax = sr.m_AnchorMax;
				cr.m_Pivot = sr.m_Pivot;
				cr.m_SizeDelta = sr.m_SizeDelta;
			}
			ctx.Map[source] = copy;
			ctx.Map[st] = ct;

			for (int i = 1; i < source.m_Components.Count; i++)
			{
				var c = source.m_Components[i];
				if (c.m_Destroyed) continue;
				var cc = (Component)c.CloneObject();
				ResetUnserialized(cc, c.GetType());
				cc.m_GameObject = copy;
				copy.m_Components.Add(cc);
				ctx.Map[c] = cc;
				clones.Add(cc);
				var b = cc as MonoBehaviour;
				if (b != null) Lifecycle.Register(b);
			}
			foreach (var child in st.m_Children)
			{
				if (child.m_GameObject.m_Destroyed) continue;
				var childCopy = CloneTree(child.m_GameObject, ctx, clones);
				childCopy.m_Transform.m_Parent = ct;
				ct.m_Children.Add(childCopy.m_Transform);
			}
			return copy;
		}

		static bool IsEngineType(Type t)
		{
			return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object) || t == typeof(ValueType);
		}

		static bool IsSerialized(FieldInfo f)
		{
			return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized;
		}

		// Fields of target (an object or a boxed struct): references re-pointed, arrays and lists copied,
		// and the values of serialized fields holding [Serializable] objects copied deeply, as Unity's serializer does.
		static void RemapFields(object target, Type type, Context ctx, int depth)
		{
			for (var t = type; t != null && !IsEngineType(t); t = t.BaseType)
			{
				foreach (var f in t.GetFields(InstanceFields))
				{
					if (f.IsLiteral || IsPlain(f.FieldType)) continue;
					var value = f.GetValue(target);
					if (value == null) continue;
					var remapped = Remap(value, IsSerialized(f), ctx, depth);
					if (!ReferenceEquals(value, remapped) || value.GetType().IsValueType) f.SetValue(target, remapped);
				}
			}
		}

		static object Remap(object value, bool serialized, Context ctx, int depth)
		{
			if (value == null) return null;
			var o = value as Object;
			if (o != null)
			{
				object mapped;
				return ctx.Map.TryGetValue(o, out mapped) ? mapped : value;
			}
			var type = value.GetType();
			if (IsPlain(type) || value is Delegate || depth > MaxDepth) return value;

			object done;
			if (!type.IsValueType && ctx.Copies.TryGetValue(value, out done)) return done;

			var array = value as Array;
			if (array != null)
			{
				// A multi-dimensional array is returned as is, so the copy shares it with the
				// original. Unity does not serialize such arrays, so its clone gets the field's
				// initializer value instead.
				if (array.Rank != 1) return value;
				var copy = (Array)array.Clone();
				ctx.Copies[value] = copy;
				if (!IsPlain(type.GetElementType()))
					for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), serialized, ctx, depth + 1), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)value;
				var copy = (IList)Activator.CreateInstance(type, list.Count);
				ctx.Copies[value] = copy;
				bool plain = IsPlain(type.GetGenericArguments()[0]);
				foreach (var item in list) copy.Add(plain ? item : Remap(item, serialized, ctx, depth + 1));
				return copy;
			}
			if (!serialized || !IsCopiedByValue(type)) return value;
			if (type.IsValueType)
			{
				RemapFields(value, type, ctx, depth + 1);
				return value;
			}
			var clone = s_MemberwiseClone.Invoke(value, null);
			ctx.Copies[value] = clone;
			ResetUnserialized(clone, type);
			RemapFields(clone, type, ctx, depth + 1);
			return clone;
		}

		// As Unity's serializer: a copy of a script or a [Serializable] object of the game gets, in its fields that
		// Unity does not serialize, the values a new instance has (its field initializers), not the original's.
		static void ResetUnserialized(object copy, Type type)
		{
			if ((type.Namespace ?? "").StartsWith("UnityEngine") || type.GetConstructor(InstanceFields & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) == null) return;
			object fresh = null;
			for (var t = type; t != null && !IsEngineType(t) && !(t.Namespace ?? "").StartsWith("UnityEngine"); t = t.BaseType)
			{
				foreach (var f in t.GetFields(InstanceFields))
				{
					if (f.IsLiteral || (IsSerialized(f) && IsSerializable(f.FieldType))) continue;
					if (fresh == null) fresh = Activator.CreateInstance(type, true);
					f.SetValue(copy, f.GetValue(fresh));
				}
			}
		}

		// Types Unity's serializer writes: primitives, enums, strings, engine objects and structs, [Serializable] types, and arrays and lists of them.
		static bool IsSerializable(Type type)
		{
			// Nested arrays and lists such as int[][] or List<List<int>> count as serializable
			// here, so a clone keeps copies of their contents. Unity serializes neither, so its
			// clone gives such fields their initializer values.
			if (type.IsArray) return IsSerializable(type.GetElementType());
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(type.GetGenericArguments()[0]);
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
			var ns = type.Namespace ?? "";
			if (ns.StartsWith("UnityEngine")) return true;
			if (type.Assembly == typeof(object).Assembly || ns.StartsWith("System") || typeof(Delegate).IsAssignableFrom(type)) return false;
			return type.IsDefined(typeof(SerializableAttribute), false);
		}

		// [Serializable] classes and structs of the game, and the engine's own plain classes (UnityEvent, ...).
		static bool IsCopiedByValue(Type type)
		{
			if (typeof(Object).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type)) return false;
			var ns = type.Namespace ?? "";
			if (ns.StartsWith("UnityEngine")) return true;
			if (type.Assembly == typeof(object).Assembly || ns.StartsWith("System") || ns.StartsWith("Microsoft")) return false;
			return type.IsDefined(typeof(SerializableAttribute), false);
		}

		// Types that cannot hold a reference: primitives, enums, strings, and structs made only of them.
		static bool IsPlain(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)) return true;
			if (!type.IsValueType || type.IsGenericTypeDefinition) return false;
			lock (s_Plain)
			{
				bool plain;
				if (s_Plain.TryGetValue(type, out plain)) return plain;
				s_Plain[type] = false;
				plain = true;
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (!IsPlain(f.FieldType))
					{
						plain = false;
						break;
					}
				}
				s_Plain[type] = plain;
				return plain;
			}
		}
	}
}

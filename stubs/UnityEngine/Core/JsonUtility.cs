// Stand-in for UnityEngine.JsonUtility, on Newtonsoft.Json with Unity's rules: public and [SerializeField] fields of serializable types only, no properties, enums as numbers, missing keys keep the current value.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
		{
			ContractResolver = new UnityFieldResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			MissingMemberHandling = MissingMemberHandling.Ignore,
			FloatParseHandling = FloatParseHandling.Double,
		};

		public static string ToJson(object obj) { return ToJson(obj, false); }

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			// Newtonsoft writes a top-level array, list or primitive as it is here, while Unity's
			// ToJson supports only an object at the top level and needs a wrapper class around
			// such values.
			return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_Settings);
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (typeof(Object).IsAssignableFrom(type))
				throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			return JsonConvert.DeserializeObject(json, type, s_Settings);
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json)) return;
			JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);
		}

		sealed class UnityFieldResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				var chain = new List<Type>();
				for (var t = objectType; t != null && t != typeof(object) && t != typeof(ValueType) && t != typeof(Object); t = t.BaseType) chain.Insert(0, t);
				var members = new List<MemberInfo>();
				foreach (var t in chain)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (IsSerializedField(f)) members.Add(f);
				return members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				var property = base.CreateProperty(member, memberSerialization);
				property.PropertyName = member.Name;
				property.Readable = true;
				property.Writable = true;
				property.Ignored = false;
				var fieldType = ((FieldInfo)member).FieldType;
				if (fieldType == typeof(string) || fieldType.IsArray || IsList(fieldType))
					property.ValueProvider = new NeverNull(property.ValueProvider, fieldType);
				return property;
			}

			// Unity's objects and structs are written field by field even when they are not [Serializable].
			protected override JsonContract CreateContract(Type objectType)
			{
				if (objectType.Namespace != null && objectType.Namespace.StartsWith("UnityEngine") && !objectType.IsPrimitive && !objectType.IsEnum
					&& (objectType.IsValueType || objectType.IsClass) && !typeof(System.Collections.IEnumerable).IsAssignableFrom(objectType))
					return CreateObjectContract(objectType);
				return base.CreateContract(objectType);
			}

			static bool IsSerializedField(FieldInfo f)
			{
				if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
				if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
				return IsSerializableType(f.FieldType, 0);
			}

			static bool IsSerializableType(Type t, int depth)
			{
				if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
				if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t.IsPointer) return false;
				if (t.IsArray) return depth == 0 && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), 1);
				if (IsList(t)) return depth == 0 && IsSerializableType(t.GetGenericArguments()[0], 1);
				if (t.IsAbstract || t.IsInterface) return false;
				var ns = t.Namespace ?? "";
				if (ns.StartsWith("UnityEngine")) return true;
				if (t.Assembly == typeof(object).Assembly || ns.StartsWith("System")) return false;
				return t.IsDefined(typeof(SerializableAttribute), false);
			}

			static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
		}

		// Unity writes "" and [] where a field holds null.
		sealed class NeverNull : IValueProvider
		{
			readonly IValueProvider m_Inner;
			readonly Type m_Type;

			internal NeverNull(IValueProvider inner, Type type)
			{
				m_Inner = inner;
				m_Type = type;
			}

			public void SetValue(object target, object value) { m_Inner.SetValue(target, value); }

			public object GetValue(object target)
			{
				var value = m_Inner.GetValue(target);
				if (value != null) return value;
				if (m_Type == typeof(string)) return "";
				if (m_Type.IsArray) return Array.CreateInstance(m_Type.GetElementType(), 0);
				return Activator.CreateInstance(m_Type);
			}
		}
	}
}

// Stand-in for msgpack-cli's MsgPack.MessagePackObject (one read entry: nil, bool, integer, real, raw bytes, or a header's item count) and MessagePackObjectDictionary.
using System;
using System.Collections.Generic;
using System.Text;

namespace MsgPack
{
	public struct MessagePackObject : IEquatable<MessagePackObject>
	{
		// null (nil), bool, long, ulong (above long.MaxValue only), float, double or byte[] (str/bin).
		readonly object m_Value;

		internal MessagePackObject(object value)
		{
			m_Value = value;
		}

		public bool IsNil { get { return m_Value == null; } }

		InvalidOperationException Mismatch(Type type)
		{
			string kind = m_Value == null ? "nil" : m_Value is byte[] ? "raw" : m_Value.GetType().FullName;
			return new InvalidOperationException("Do not convert " + kind + " MessagePackObject to " + type.FullName + ".");
		}

		public long AsInt64()
		{
			if (m_Value is long) return (long)m_Value;
			throw Mismatch(typeof(long));
		}

		internal int AsInt32()
		{
			if (m_Value is long && (long)m_Value >= int.MinValue && (long)m_Value <= int.MaxValue) return (int)(long)m_Value;
			throw Mismatch(typeof(int));
		}

		internal ulong AsUInt64()
		{
			if (m_Value is ulong) return (ulong)m_Value;
			if (m_Value is long && (long)m_Value >= 0) return (ulong)(long)m_Value;
			throw Mismatch(typeof(ulong));
		}

		internal double AsDouble()
		{
			if (m_Value is double) return (double)m_Value;
			if (m_Value is float) return (float)m_Value;
			if (m_Value is long) return (long)m_Value;
			if (m_Value is ulong) return (ulong)m_Value;
			throw Mismatch(typeof(double));
		}

		internal float AsSingle()
		{
			if (m_Value is float) return (float)m_Value;
			if (m_Value is double || m_Value is long || m_Value is ulong) return (float)AsDouble();
			throw Mismatch(typeof(float));
		}

		internal bool AsBoolean()
		{
			if (m_Value is bool) return (bool)m_Value;
			throw Mismatch(typeof(bool));
		}

		// Nil reads as a null string; raw bytes as UTF-8.
		internal string AsString()
		{
			if (m_Value == null) return null;
			var raw = m_Value as byte[];
			if (raw != null) return Encoding.UTF8.GetString(raw);
			throw Mismatch(typeof(string));
		}

		public bool Equals(MessagePackObject other)
		{
			var a = m_Value as byte[];
			var b = other.m_Value as byte[];
			if (a != null || b != null) return a != null && b != null && a.AsSpan().SequenceEqual(b);
			return Equals(m_Value, other.m_Value);
		}

		public override bool Equals(object obj) { return obj is MessagePackObject && Equals((MessagePackObject)obj); }

		public override int GetHashCode()
		{
			var raw = m_Value as byte[];
			if (raw == null) return m_Value == null ? 0 : m_Value.GetHashCode();
			var hash = new HashCode();
			hash.AddBytes(raw);
			return hash.ToHashCode();
		}
	}

	/// <summary>
	/// This stub derives from Dictionary and has no frozen or read-only mode. msgpack-cli's
	/// MessagePackObjectDictionary implements IDictionary itself and can be frozen with Freeze or
	/// AsFrozen.
	/// </summary>
	public class MessagePackObjectDictionary : Dictionary<MessagePackObject, MessagePackObject>
	{
	}
}

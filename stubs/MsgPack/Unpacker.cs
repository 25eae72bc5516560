// Stand-in for msgpack-cli's MsgPack.Unpacker as Galvezo's MsgPackSerializer calls it: Read() steps through the entries one by one (a map or array header's LastReadData is its item count), the Read* methods return false at the end of the data, Skip() passes over a whole item.
using System;
using System.Buffers;
using System.IO;
using MessagePack;

namespace MsgPack
{
	public class Unpacker
	{
		readonly byte[] m_Data;
		int m_Position;
		MessagePackObject m_LastReadData;

		Unpacker(byte[] data)
		{
			m_Data = data;
		}

		// Takes the rest of the stream.
		public static Unpacker Create(Stream stream)
		{
			// The whole rest of the stream is read up front here, while msgpack-cli's unpacker
			// reads from the stream as entries are asked for.
			var bytes = new MemoryStream();
			stream.CopyTo(bytes);
			return new Unpacker(bytes.ToArray());
		}

		public MessagePackObject LastReadData { get { return m_LastReadData; } }

		MessagePackReader Reader() { return new MessagePackReader(new ReadOnlyMemory<byte>(m_Data, m_Position, m_Data.Length - m_Position)); }

		public bool Read()
		{
			if (m_Position >= m_Data.Length) return false;
			var reader = Reader();
			m_LastReadData = ReadEntry(ref reader);
			m_Position += (int)reader.Consumed;
			return true;
		}

		static MessagePackObject ReadEntry(ref MessagePackReader reader)
		{
			switch (reader.NextMessagePackType)
			{
				case MessagePackType.Nil:
					reader.ReadNil();
					return new MessagePackObject(null);
				case MessagePackType.Boolean:
					return new MessagePackObject(reader.ReadBoolean());
				case MessagePackType.Integer:
					if (reader.NextCode == MessagePackCode.UInt64)
					{
						ulong u = reader.ReadUInt64();
						return new MessagePackObject(u <= long.MaxValue ? (object)(long)u : u);
					}
					return new MessagePackObject(reader.ReadInt64());
				case MessagePackType.Float:
					return new MessagePackObject(reader.NextCode == MessagePackCode.Float32 ? (object)reader.ReadSingle() : reader.ReadDouble());
				case MessagePackType.String:
					return new MessagePackObject(reader.ReadStringSequence().Value.ToArray());
				case MessagePackType.Binary:
					return new MessagePackObject(reader.ReadBytes().Value.ToArray());
				case MessagePackType.Array:
					return new MessagePackObject((long)reader.ReadArrayHeader());
				case MessagePackType.Map:
					return new MessagePackObject((long)reader.ReadMapHeader());
				case MessagePackType.Extension:
					// An extension entry keeps only its data bytes here and drops its type code,
					// while msgpack-cli reads it as a MessagePackExtendedTypeObject.
					return new MessagePackObject(reader.ReadExtensionFormat().Data.ToArray());
				default:
					throw new InvalidDataException("Unknown msgpack code 0x" + reader.NextCode.ToString("x2") + ".");
			}
		}

		// Passes over the next item with everything inside it; the byte count, or null at the end of the data.
		public long? Skip()
		{
			if (m_Position >= m_Data.Length) return null;
			var reader = Reader();
			reader.Skip();
			m_Position += (int)reader.Consumed;
			return reader.Consumed;
		}

		public bool ReadString(out string result)
		{
			if (!Read()) { result = null; return false; }
			result = m_LastReadData.AsString();
			return true;
		}

		public bool ReadBoolean(out bool result)
		{
			if (!Read()) { result = false; return false; }
			result = m_LastReadData.AsBoolean();
			return true;
		}

		public bool ReadInt32(out int result)
		{
			if (!Read()) { result = 0; return false; }
			result = m_LastReadData.AsInt32();
			return true;
		}

		public bool ReadInt64(out long result)
		{
			if (!Read()) { result = 0; return false; }
			result = m_LastReadData.AsInt64();
			return true;
		}

		public bool ReadUInt64(out ulong result)
		{
			if (!Read()) { result = 0; return false; }
			result = m_LastReadData.AsUInt64();
			return true;
		}

		public bool ReadDouble(out double result)
		{
			if (!Read()) { result = 0; return false; }
			result = m_LastReadData.AsDouble();
			return true;
		}

		public bool ReadNullableBoolean(out bool? result)
		{
			if (!Read()) { result = null; return false; }
			result = m_LastReadData.IsNil ? (bool?)null : m_LastReadData.AsBoolean();
			return true;
		}

		public bool ReadNullableInt32(out int? result)
		{
			if (!Read()) { result = null; return false; }
			result = m_LastReadData.IsNil ? (int?)null : m_LastReadData.AsInt32();
			return true;
		}

		public bool ReadNullableInt64(out long? result)
		{
			if (!Read()) { result = null; return false; }
			result = m_LastReadData.IsNil ? (long?)null : m_LastReadData.AsInt64();
			return true;
		}

		public bool ReadNullableUInt64(out ulong? result)
		{
			if (!Read()) { result = null; return false; }
			result = m_LastReadData.IsNil ? (ulong?)null : m_LastReadData.AsUInt64();
			return true;
		}

		public bool ReadNullableSingle(out float? result)
		{
			if (!Read()) { result = null; return false; }
			result = m_LastReadData.IsNil ? (float?)null : m_LastReadData.AsSingle();
			return true;
		}
	}
}

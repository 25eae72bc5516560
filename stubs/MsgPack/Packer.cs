// Stand-in for msgpack-cli's MsgPack.Packer as Galvezo's MsgPackSerializer calls it: each Pack call writes its bytes to the stream at once (MessagePack package writer, current spec: str8/bin allowed).
using System.Buffers;
using System.IO;
using MessagePack;

namespace MsgPack
{
	/// <summary>
	/// This stub does not implement IDisposable and never closes the stream it writes to.
	/// msgpack-cli's Packer is IDisposable.
	/// </summary>
	public class Packer
	{
		readonly Stream m_Stream;
		readonly ArrayBufferWriter<byte> m_Buffer = new ArrayBufferWriter<byte>();

		Packer(Stream stream)
		{
			m_Stream = stream;
		}

		public static Packer Create(Stream stream) { return new Packer(stream); }

		MessagePackWriter Begin()
		{
			m_Buffer.Clear();
			return new MessagePackWriter(m_Buffer);
		}

		Packer End(ref MessagePackWriter writer)
		{
			writer.Flush();
			m_Stream.Write(m_Buffer.WrittenSpan);
			return this;
		}

		public Packer PackMapHeader(int count) { var w = Begin(); w.WriteMapHeader(count); return End(ref w); }
		public Packer PackArrayHeader(int count) { var w = Begin(); w.WriteArrayHeader(count); return End(ref w); }
		public Packer PackNull() { var w = Begin(); w.WriteNil(); return End(ref w); }

		// A null string packs nil.
		public Packer PackString(string value) { var w = Begin(); w.Write(value); return End(ref w); }

		public Packer Pack(bool value) { var w = Begin(); w.Write(value); return End(ref w); }
		public Packer Pack(int value) { var w = Begin(); w.Write(value); return End(ref w); }
		public Packer Pack(long value) { var w = Begin(); w.Write(value); return End(ref w); }
		public Packer Pack(ulong value) { var w = Begin(); w.Write(value); return End(ref w); }
		public Packer Pack(float value) { var w = Begin(); w.Write(value); return End(ref w); }

		public Packer Pack(bool? value) { return value.HasValue ? Pack(value.Value) : PackNull(); }
		public Packer Pack(int? value) { return value.HasValue ? Pack(value.Value) : PackNull(); }
		public Packer Pack(long? value) { return value.HasValue ? Pack(value.Value) : PackNull(); }
		public Packer Pack(ulong? value) { return value.HasValue ? Pack(value.Value) : PackNull(); }
		public Packer Pack(float? value) { return value.HasValue ? Pack(value.Value) : PackNull(); }
	}
}

// Stand-in for the old msgpack-cs writer (MsgPack.MsgPackWriter) that SolteRex's MsgPackEncoder calls.
// The wire format is written by the MessagePack package, in the old spec (raw strings, no bin/str8).
using System.Buffers;
using System.IO;

namespace MsgPack
{
	public class MsgPackWriter
	{
		readonly Stream stream;

		public MsgPackWriter(Stream stream)
		{
			this.stream = stream;
		}

		readonly ArrayBufferWriter<byte> buffer = new ArrayBufferWriter<byte>();

		MessagePack.MessagePackWriter Begin()
		{
			buffer.Clear();
			return new MessagePack.MessagePackWriter(buffer) { OldSpec = true };
		}

		void End(ref MessagePack.MessagePackWriter writer)
		{
			writer.Flush();
			stream.Write(buffer.WrittenSpan);
		}

		public void Write(bool x) { var w = Begin(); w.Write(x); End(ref w); }
		public void Write(byte x) { var w = Begin(); w.Write(x); End(ref w); }
		public void Write(sbyte x) { var w = Begin(); w.Write(x); End(ref w); }
		public void Write(short x) { var w = Begin(); w.Write(x); End(ref w); }
		public void Write(ushort x) { var w = Begin(); w.Write(x); End(ref w); }
		public void Write(int x) { var w = Begin(); w.Write(x); End(ref w); }
		public void Write(uint x) { var w = Begin(); w.Write(x); End(ref w); }
		public void Write(long x) { var w = Begin(); w.Write(x); End(ref w); }
		public void Write(ulong x) { var w = Begin(); w.Write(x); End(ref w); }
		public void Write(float x) { var w = Begin(); w.Write(x); End(ref w); }
		public void Write(double x) { var w = Begin(); w.Write(x); End(ref w); }
		public void Write(byte[] x) { var w = Begin(); w.WriteString(x); End(ref w); }
		public void WriteArrayHeader(int length) { var w = Begin(); w.WriteArrayHeader(length); End(ref w); }
	}
}

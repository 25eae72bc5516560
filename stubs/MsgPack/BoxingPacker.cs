// Stand-in for the old msgpack-cs BoxingPacker that SolteRex's MsgPackDecoder calls.
// Reads one value with the MessagePack package: arrays as object[], maps as Dictionary, raw strings as byte[].
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using MessagePack;

namespace MsgPack
{
	public class BoxingPacker
	{
		public object Unpack(Stream stream)
		{
			var bytes = new MemoryStream();
			// All that is left in the stream is read before one value is decoded, so bytes after
			// it are used up and lost; msgpack-cs reads only that value's bytes.
			stream.CopyTo(bytes);
			var reader = new MessagePackReader(new ReadOnlySequence<byte>(bytes.ToArray()));
			return Read(ref reader);
		}

		static object Read(ref MessagePackReader reader)
		{
			switch (reader.NextMessagePackType) {
				case MessagePackType.Nil:
					reader.ReadNil();
					return null;
				case MessagePackType.Boolean:
					return reader.ReadBoolean();
				case MessagePackType.Integer:
					if (reader.NextCode == MessagePackCode.UInt64) {
						return reader.ReadUInt64();
					}
					return reader.ReadInt64();
				case MessagePackType.Float:
					return reader.NextCode == MessagePackCode.Float32 ? (object)reader.ReadSingle() : reader.ReadDouble();
				case MessagePackType.String:
				case MessagePackType.Binary: {
					var seq = reader.NextMessagePackType == MessagePackType.String ? reader.ReadStringSequence() : reader.ReadBytes();
					return seq.HasValue ? seq.Value.ToArray() : null;
				}
				case MessagePackType.Array: {
					var items = new object[reader.ReadArrayHeader()];
					for (int i = 0; i < items.Length; i++) {
						items[i] = Read(ref reader);
					}
					return items;
				}
				case MessagePackType.Map: {
					int count = reader.ReadMapHeader();
					var map = new Dictionary<object, object>();
					for (int i = 0; i < count; i++) {
						var key = Read(ref reader);
						map[key is byte[] ? System.Text.Encoding.UTF8.GetString((byte[])key) : key] = Read(ref reader);
					}
					return map;
				}
				default:
					reader.Skip();
					return null;
			}
		}
	}
}

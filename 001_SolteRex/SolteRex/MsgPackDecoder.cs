/*
 * Bridges the MsgPack library's boxed objects and the IDecoded interface that Boxers reads from,
 * and encodes outgoing values. Decode unpacks a byte array into a tree of plain objects and wraps
 * its root in MsgPackDecoded. Each Unbox call then converts the wrapped object on demand, and
 * UnboxArray wraps the children. Encode walks a value recursively, writing primitives directly,
 * strings as UTF-8 bytes and arrays element by element.
 */
using System.IO;
using System.Linq;

namespace SolteRex {
    public class MsgPackDecoded : IDecoded {
        private object o;

        public MsgPackDecoded(object o) {
            this.o = o;
        }

        public bool UnboxBool() { return System.Convert.ToBoolean(o); }

        public byte UnboxByte() { return System.Convert.ToByte(o); }

        public int UnboxInt() { return System.Convert.ToInt32(o); }

        public long UnboxLong() { return System.Convert.ToInt64(o); }

        public float UnboxFloat() { return System.Convert.ToSingle(o); }

        /// <summary>
        /// Expects the raw byte[] that the unpacker produces for strings; any other object throws
        /// InvalidCastException.
        /// </summary>
        public string UnboxString() { return System.Text.Encoding.UTF8.GetString((byte[])o); }

        public uint UnboxUInt() { return System.Convert.ToUInt32(o); }

        public IDecoded[] UnboxArray() {
            return ((object[])o).Select(x => new MsgPackDecoded(x)).ToArray();
        }
    }

    public static class MsgPackEncoder {
        public static byte[] Encode(object args) {
            var s = new MemoryStream();
            var packer = new MsgPack.MsgPackWriter(s);
            Write(packer, args);
            return s.ToArray();
        }

        /// <summary>
        /// Matches exact boxed types, so a boxed enum or any other class falls through to
        /// NotEncodableException. A null argument fails earlier, at GetType, with
        /// NullReferenceException.
        /// </summary>
        private static void Write(MsgPack.MsgPackWriter w, object o) {
            if (o is bool) {
                w.Write((bool)o);
            } else if (o is byte) {
                w.Write((byte)o);
            } else if (o is sbyte) {
                w.Write((sbyte)o);
            } else if (o is short) {
                w.Write((short)o);
            } else if (o is ushort) {
                w.Write((ushort)o);
            } else if (o is int) {
                w.Write((int)o);
            } else if (o is uint) {
                w.Write((uint)o);
            } else if (o is long) {
                w.Write((long)o);
            } else if (o is ulong) {
                w.Write((ulong)o);
            } else if (o is float) {
                w.Write((float)o);
            } else if (o is double) {
                w.Write((double)o);
            } else if (o is string) {
                w.Write(System.Text.Encoding.UTF8.GetBytes((string)o));
            } else if (o.GetType().IsArray) {
                var arr = (System.Array)o;
                w.WriteArrayHeader(arr.Length);
                for (int i = 0; i < arr.Length; i++) {
                    Write(w, arr.GetValue(i));
                }
            } else {
                throw new NotEncodableException(o);
            }
        }
    }

    public static class MsgPackDecoder {
        public static IDecoded Decode(byte[] bytes) {
            var s = new MemoryStream(bytes);
            var packer = new MsgPack.BoxingPacker();
            return new MsgPackDecoded(packer.Unpack(s));
        }
    }
}

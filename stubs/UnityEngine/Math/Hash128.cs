// Stand-in for UnityEngine.Hash128: a 128-bit hash value (asset bundle versions), written as 32 hex digits.
using System;
using System.Text;

namespace UnityEngine
{
	[Serializable]
	public struct Hash128 : IEquatable<Hash128>
	{
		ulong u64_0;
		ulong u64_1;

		public bool isValid { get { return u64_0 != 0 || u64_1 != 0; } }

		// Hex digits are the 16 bytes in memory order (little-endian halves); missing or bad digits read as 0.
		public static Hash128 Parse(string hashString)
		{
			Hash128 h = new Hash128();
			if (hashString == null) return h;
			for (int i = 0; i < 16 && i * 2 < hashString.Length; i++)
			{
				ulong b = (uint)(HexDigit(hashString[i * 2]) << 4);
				if (i * 2 + 1 < hashString.Length) b |= (uint)HexDigit(hashString[i * 2 + 1]);
				if (i < 8) h.u64_0 |= b << (8 * i);
				else h.u64_1 |= b << (8 * (i - 8));
			}
			return h;
		}

		static int HexDigit(char c)
		{
			if (c >= '0' && c <= '9') return c - '0';
			if (c >= 'a' && c <= 'f') return c - 'a' + 10;
			if (c >= 'A' && c <= 'F') return c - 'A' + 10;
			return 0;
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder(32);
			for (int i = 0; i < 8; i++) sb.Append(((u64_0 >> (8 * i)) & 0xFF).ToString("x2"));
			for (int i = 0; i < 8; i++) sb.Append(((u64_1 >> (8 * i)) & 0xFF).ToString("x2"));
			return sb.ToString();
		}

		public static bool operator ==(Hash128 a, Hash128 b) { return a.u64_0 == b.u64_0 && a.u64_1 == b.u64_1; }
		public static bool operator !=(Hash128 a, Hash128 b) { return !(a == b); }

		public override bool Equals(object obj) { return obj is Hash128 && Equals((Hash128)obj); }
		public bool Equals(Hash128 obj) { return this == obj; }
		public override int GetHashCode() { return u64_0.GetHashCode() ^ u64_1.GetHashCode(); }
	}
}

using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Tutorials {
	/// <summary>
	/// A four-character code in a uint (4 bytes in Pack=1 records). Codes of up to four
	/// characters are stored as the characters, the first in the high byte; longer names (whole
	/// game names) are hashed with 32-bit FNV-1a over their UTF-8 bytes, which gives the same
	/// key on every run and machine. Zero means no key.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct CacheKey {
		public uint Value;

		public static readonly CacheKey Default = new CacheKey(0u);

		/// <summary>
		/// The default end-game screen: none chosen.
		/// </summary>
		public static readonly CacheKey mb = Default;

		public CacheKey(uint value) {
			Value = value;
		}

		public CacheKey(string name) {
			Value = FromName(name);
		}

		private static uint FromName(string name) {
			if (string.IsNullOrEmpty(name))
				return 0;
			bool packable = name.Length <= 4;
			foreach (char ch in name) {
				if (ch > 0xFF)
					packable = false;
			}
			if (packable) {
				uint packed = 0;
				for (int i = 0; i < 4; i++)
					packed = (packed << 8) | (i < name.Length ? (uint)name[i] : 0u);
				return packed;
			}
			uint hash = 2166136261;
			foreach (byte b in Encoding.UTF8.GetBytes(name)) {
				hash ^= b;
				hash *= 16777619;
			}
			return hash;
		}

		/// <summary>
		/// A non-zero key, or any key when allowEmpty.
		/// </summary>
		public static bool IsValid(uint value, bool allowEmpty) {
			return value != 0 || allowEmpty;
		}

		public bool IsSet() {
			return Value != 0;
		}

		public bool a() => IsSet();

		public static explicit operator uint(CacheKey key) {
			return key.Value;
		}

		public static explicit operator CacheKey(uint value) {
			return new CacheKey(value);
		}

		public static bool operator ==(CacheKey k1, CacheKey k2) {
			return k1.Value == k2.Value;
		}

		public static bool operator !=(CacheKey k1, CacheKey k2) {
			return k1.Value != k2.Value;
		}

		public override bool Equals(object obj) {
			return obj is CacheKey && ((CacheKey)obj).Value == Value;
		}

		public override int GetHashCode() {
			return (int)Value;
		}

		/// <summary>
		/// The four characters (trailing zero bytes left out); a key whose bytes are not all
		/// printable, such as a hashed name, prints as hex.
		/// </summary>
		public override string ToString() {
			StringBuilder text = new StringBuilder(4);
			bool ended = false;
			for (int shift = 24; shift >= 0; shift -= 8) {
				char ch = (char)((Value >> shift) & 0xFF);
				if (ch == 0) {
					ended = true;
					continue;
				}
				if (ended || ch < 32 || ch > 126)
					return "0x" + Value.ToString("X8");
				text.Append(ch);
			}
			return text.ToString();
		}
	}
}

using System;
using Common;

namespace Tutorials {
	/// <summary>
	/// Reads fixed binary records field by field through a Read delegate, for the recording files.
	/// </summary>
	public static class StructReader {
		public class ByteReader : AssemblyMarker.PacketReader {
			public ByteReader(byte[] data) : base(data) {
			}
		}

		public delegate bool ReadDelegate<T>(ByteReader reader, ref T value);

		/// <summary>
		/// Reads the record's marshalled size from the file and hands the bytes to read. False at
		/// the end of the file or when read fails.
		/// </summary>
		public static bool Read<T>(FileStorage file, ref T value, ReadDelegate<T> read) where T : struct {
			if (file == null || read == null)
				return false;
			int? size = Utility.GetStructSize(value);
			if (!size.HasValue)
				return false;
			byte[] data = file.ReadBytes(size.Value);
			if (data == null)
				return false;
			try {
				return read(new ByteReader(data), ref value);
			} catch (Exception ex) {
				Log.A(ex, null);
				return false;
			}
		}

		/// <summary>
		/// failed is true if read threw or returned false; the result is then default.
		/// </summary>
		public static T FromBytes<T>(byte[] data, ReadDelegate<T> read, out bool failed) {
			T value = default(T);
			failed = true;
			if (data == null || read == null)
				return value;
			try {
				if (!read(new ByteReader(data), ref value))
					return default(T);
				failed = false;
				return value;
			} catch (Exception ex) {
				Log.A(ex, null);
				return default(T);
			}
		}
	}
}

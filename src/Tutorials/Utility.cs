/*
 * Static helpers shared across the program: a lock-guarded Random, reflection-based member
 * copying, ASCII and UTF-8 conversions with an optional trailing NUL, marshaling structs to and
 * from raw bytes, protobuf-net serialization, fixed-width zero-padded string fields, a base-36
 * codec, a binary-content test for files, current-directory helpers and a cached check of the
 * AssemblyMarker type name. Most helpers do not throw on failure. Instead they pass the problem to
 * Common.Log and return null, false, 0 or default(T).
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using ProtoBuf;

namespace Tutorials {
	public static class Utility {
		/// <summary>
		/// System.Random is not thread-safe, so every draw goes through randomLock.
		/// </summary>
		private static readonly Random random = new Random();
		/// <summary>
		/// Digit alphabet: 'A' is 0, 'Z' is 25, '0' is 26 and '9' is 35. Only upper-case letters
		/// are valid.
		/// </summary>
		private const string Base36Chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

		private static readonly object randomLock = new object();

		/// <summary>
		/// max is exclusive, so RandomInRange(2, 5) gives 2, 3 or 4. Negative bounds, or max &lt;=
		/// min, return min without drawing.
		/// </summary>
		public static int RandomInRange(int min, int max) {
			if (min < 0 || max < 0 || max <= min) {
				Common.Log.B(null);
				return min;
			}
			lock (randomLock) {
				return random.Next(min, max);
			}
		}

		/// <summary>
		/// max is exclusive, and RandomBelow(0) returns 0.
		/// </summary>
		public static int RandomBelow(int max) {
			if (max < 0) {
				Common.Log.B(null);
				return 0;
			}
			lock (randomLock) {
				return random.Next(max);
			}
		}

		public static int NextRandom() {
			lock (randomLock) {
				return random.Next();
			}
		}

		public static bool RandomBool() {
			lock (randomLock) {
				return random.Next(2) == 1;
			}
		}

		/// <summary>
		/// True unless the draw is a multiple of odds + 1, so odds 3 gives true about 3 times in 4.
		/// Odds below 1 always give false.
		/// </summary>
		public static bool RandomChance(int odds) {
			if (odds < 1)
				return false;
			if (NextRandom() % (odds + 1) > 0)
				return true;
			return false;
		}

		/// <summary>
		/// Copies public fields and then public properties from source onto target, matching names
		/// on their runtime types. Members missing on target are skipped, and neither argument is
		/// checked for null.
		/// </summary>
		public static void CopyMembersFrom<T>(this T target, T source) where T : class {
			Type sourceType = source.GetType();
			Type targetType = target.GetType();
			FieldInfo[] sourceFields = sourceType.GetFields();
			foreach (FieldInfo sourceField in sourceFields) {
				FieldInfo targetField = targetType.GetField(sourceField.Name);
				if (targetField == null)
					continue;
				targetField.SetValue(target, sourceField.GetValue(source));
			}
			PropertyInfo[] sourceProperties = sourceType.GetProperties();
			foreach (PropertyInfo sourceProperty in sourceProperties) {
				PropertyInfo targetProperty = targetType.GetProperty(sourceProperty.Name);
				if (targetProperty == null)
					continue;
				targetProperty.SetValue(target, sourceProperty.GetValue(source, null), null);
			}
		}

		public static byte[] StringToAsciiBytes(string text, bool addTerminator = false) {
			if (text == null) {
				Common.Log.e("No string.");
				return null;
			}
			try {
				// The terminator is appended before encoding, so the array ends in one zero byte.
				if (addTerminator)
					return Encoding.ASCII.GetBytes(text + "\0");
				return Encoding.ASCII.GetBytes(text);
			} catch (Exception ex) {
				Common.Log.A(ex, null);
				return null;
			}
		}

		/// <summary>
		/// With hasTerminator, the last char must be '\0' and is removed: {65, 66, 0} gives "AB".
		/// If the terminator is missing, the method logs and calls itself without the flag,
		/// returning the whole decoded text.
		/// </summary>
		public static string AsciiBytesToString(byte[] bytes, bool hasTerminator = false) {
			if (bytes == null) {
				Common.Log.e("No array.");
				return null;
			}
			try {
				if (hasTerminator) {
					string text = Encoding.ASCII.GetString(bytes);
					if (text.Length < 1) {
						Common.Log.e("No end char.");
						return AsciiBytesToString(bytes);
					}
					if (text[text.Length - 1] != '\0') {
						Common.Log.e("End char is not 0.");
						return AsciiBytesToString(bytes);
					}
					return text.Substring(0, text.Length - 1);
				}
				return Encoding.ASCII.GetString(bytes);
			} catch (Exception ex) {
				Common.Log.A(ex, null);
				return null;
			}
		}

		public static byte[] StringToUtf8Bytes(string text, bool addTerminator = false) {
			if (text == null) {
				Common.Log.e("No string.");
				return null;
			}
			try {
				if (addTerminator)
					return Encoding.UTF8.GetBytes(text + "\0");
				return Encoding.UTF8.GetBytes(text);
			} catch (Exception ex) {
				Common.Log.A(ex, null);
				return null;
			}
		}

		public static string Utf8BytesToString(byte[] bytes, bool hasTerminator = false) {
			if (bytes == null) {
				Common.Log.e("No array.");
				return null;
			}
			try {
				if (hasTerminator) {
					string text = Encoding.UTF8.GetString(bytes);
					if (text.Length < 1) {
						Common.Log.e("No end char.");
						return Utf8BytesToString(bytes);
					}
					if (text[text.Length - 1] != '\0') {
						Common.Log.e("End char is not 0.");
						return Utf8BytesToString(bytes);
					}
					return text.Substring(0, text.Length - 1);
				}
				return Encoding.UTF8.GetString(bytes);
			} catch (Exception ex) {
				Common.Log.A(ex, null);
				return null;
			}
		}

		/// <summary>
		/// Copies the marshaled layout of value through a temporary unmanaged buffer whose length
		/// comes from Marshal.SizeOf. Returns null on any failure.
		/// </summary>
		public static byte[] StructToBytes(object value) {
			try {
				int size = Marshal.SizeOf(value);
				byte[] bytes = new byte[size];
				IntPtr buffer = Marshal.AllocHGlobal(size);
				Marshal.StructureToPtr(value, buffer, false);
				Marshal.Copy(buffer, bytes, 0, size);
				Marshal.FreeHGlobal(buffer);
				return bytes;
			} catch (Exception ex) {
				Common.Log.A(ex, null);
				return null;
			}
		}

		/// <summary>
		/// The array must be exactly the marshaled size of T; otherwise value is left unchanged and
		/// false is returned.
		/// </summary>
		public static bool FillStructFromBytes<T>(byte[] bytes, ref T value) where T : struct {
			try {
				int size = Marshal.SizeOf(value);
				if (size != bytes.Length) {
					Common.Log.e("Size of object (" + size.ToString() + ") is not size of array (" + bytes.Length.ToString() + ").");
					return false;
				}
				IntPtr buffer = Marshal.AllocHGlobal(size);
				Marshal.Copy(bytes, 0, buffer, size);
				value = (T)Marshal.PtrToStructure(buffer, value.GetType());
				Marshal.FreeHGlobal(buffer);
				return true;
			} catch (Exception ex) {
				Common.Log.A(ex, null);
				return false;
			}
		}

		public static T BytesToStruct<T>(byte[] bytes, out bool failed) where T : struct {
			try {
				T value = new T();
				int size = Marshal.SizeOf(value);
				if (size != bytes.Length) {
					Common.Log.e("Size of object (" + size.ToString() + ") is not size of array (" + bytes.Length.ToString() + ").");
					failed = true;
					return default(T);
				}
				IntPtr buffer = Marshal.AllocHGlobal(size);
				Marshal.Copy(bytes, 0, buffer, size);
				value = (T)Marshal.PtrToStructure(buffer, value.GetType());
				Marshal.FreeHGlobal(buffer);
				failed = false;
				return value;
			} catch (Exception ex) {
				Common.Log.A(ex, null);
				failed = true;
				return default(T);
			}
		}

		/// <summary>
		/// The failure flag is dropped, so a failed parse returns a default(T) that cannot be told
		/// apart from a real default struct.
		/// </summary>
		public static T ParseStruct<T>(byte[] bytes) where T : struct {
			bool failed;
			return BytesToStruct<T>(bytes, out failed);
		}

		/// <summary>
		/// Compares marshaled bytes rather than managed fields, and returns false if either struct
		/// cannot be marshaled.
		/// </summary>
		public static bool AreStructsEqual<T>(T first, T second) where T : struct {
			byte[] firstBytes = StructToBytes(first);
			byte[] secondBytes = StructToBytes(second);
			if (firstBytes == null || secondBytes == null)
				return false;
			if (firstBytes.Length != secondBytes.Length) {
				Common.Log.e("Arrays do not have the same length.");
				return false;
			}
			for (int index = 0; index < firstBytes.Length; index++) {
				if (firstBytes[index] != secondBytes[index])
					return false;
			}
			return true;
		}

		public static int? GetStructSize(object value) {
			try {
				return Marshal.SizeOf(value);
			} catch (Exception ex) {
				Common.Log.A(ex, null);
				return null;
			}
		}

		public static int GetStructSizeOrZero(object value) {
			int? size = GetStructSize(value);
			if (!size.HasValue)
				return 0;
			return size.Value;
		}

		public static byte[] SerializeToBytes<T>(T value) {
			try {
				using (MemoryStream stream = new MemoryStream()) {
					Serializer.Serialize(stream, value);
					return stream.ToArray();
				}
			} catch (Exception ex) {
				Common.Log.A(ex, null);
				return null;
			}
		}


		/// <summary>
		/// Returns default(T) on any failure, including null or malformed input.
		/// </summary>
		public static T DeserializeFromBytes<T>(byte[] bytes) {
			try {
				using (MemoryStream stream = new MemoryStream(bytes)) {
					return Serializer.Deserialize<T>(stream);
				}
			} catch (Exception ex) {
				Common.Log.A(ex, null);
				return default(T);
			}
		}

		/// <summary>
		/// The result is always exactly length bytes and zero-padded: "abc" with length 5 gives 61
		/// 62 63 00 00, and null text gives length zero bytes. The length test counts chars, so if
		/// the UTF-8 form of a fitting string is still longer than length, the copy loop throws and
		/// null is returned.
		/// </summary>
		public static byte[] StringToFixedBytes(string text, int length, bool truncate) {
			try {
				byte[] result = new byte[length];
				if (text == null)
					return result;
				if (text.Length > length) {
					if (truncate) {
						Common.Log.d("Name too long: " + text + ". Truncating...");
						text = text.Substring(0, length);
					} else {
						Common.Log.e("Name too long: " + text);
						return null;
					}
				}
				byte[] encoded = Encoding.UTF8.GetBytes(text);
				for (int index = 0; index < encoded.Length; index++)
					result[index] = encoded[index];
				return result;
			} catch (Exception ex) {
				Common.Log.A(ex, null);
				return null;
			}
		}

		/// <summary>
		/// Decodes the whole array as UTF-8 and cuts at the first '\0', undoing the padding that
		/// StringToFixedBytes adds.
		/// </summary>
		public static string NullTerminatedToString(byte[] bytes) {
			if (bytes == null)
				return null;
			try {
				string text = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
				if (text == null)
					return null;
				for (int index = 0; index < text.Length; index++) {
					if (text[index] == '\0')
						return text.Substring(0, index);
				}
				return text;
			} catch (Exception ex) {
				Common.Log.A(ex, null);
				return null;
			}
		}

		/// <summary>
		/// Builds digits most significant first: 0 gives an empty string, and 37 gives "BB" because
		/// 37 = 1 * 36 + 1.
		/// </summary>
		public static string ToBase36String(ulong value) {
			char[] digits = Base36Chars.ToCharArray();
			int radix = digits.Length;
			StringBuilder builder = new StringBuilder();
			ulong remaining = value;
			while (remaining > 0) {
				ulong digit = remaining % (ulong)radix;
				remaining /= (ulong)radix;
				builder.Insert(0, digits[digit]);
			}
			return builder.ToString();
		}

		/// <summary>
		/// Reads digits from the right with a growing multiplier: "" gives 0, matching
		/// ToBase36String(0), and "BB" gives 37. Any char outside the alphabet, including
		/// lower-case letters, returns null.
		/// </summary>
		public static ulong? FromBase36String(string text) {
			if (text == null) {
				Common.Log.B(null);
				return null;
			}
			if (text.Length == 0)
				return 0;
			ulong result = 0;
			int radix = Base36Chars.Length;
			ulong multiplier = 1;
			for (int index = text.Length - 1; index >= 0; index--) {
				int digit = Base36Chars.IndexOf(text[index]);
				if (digit < 0) {
					Common.Log.e($"Invalid char {text[index]} ({(int)text[index]}) in '{text}'.");
					return null;
				}
				result += multiplier * (ulong)digit;
				multiplier *= (ulong)radix;
			}
			return result;
		}

		/// <summary>
		/// Both bounds are exclusive, so codes 1 to 7 and 14 to 25 count as binary, while NUL, tab,
		/// line feed and carriage return do not.
		/// </summary>
		private static bool IsBinaryChar(int c) {
			return c > CharRanges.LowStart && c < CharRanges.LowEnd || c > CharRanges.HighStart && c < CharRanges.HighEnd;
		}

		/// <summary>
		/// Reads at most the first 1000 chars through a StreamReader and returns true on the first
		/// binary char. An empty file gives false and any exception gives true. FileShare.ReadWrite
		/// lets the file be read while another handle has it open for writing.
		/// </summary>
		public static bool FileContainsBinary(string path) {
			try {
				FileInfo fileInfo = new FileInfo(path);
				if (fileInfo.Length == 0)
					return false;
				using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
					using (StreamReader streamReader = new StreamReader(fileStream)) {
						long num = 0;
						int num2;
						while ((num2 = streamReader.Read()) != -1 && num < 1000) {
							if (IsBinaryChar(num2))
								return true;
							num++;
						}
					}
				}
				return false;
			} catch (Exception ex) {
				Common.Log.A(ex, null);
				return true;
			}
		}

		public static string GetCurrentDirectoryPath() {
			try {
				return Common.FileNameUtil.B(Directory.GetCurrentDirectory());
			} catch (Exception ex) {
				Common.Log.A(ex, null);
				return null;
			}
		}

		/// <summary>
		/// Returns false when StringUtil.A accepts path. Otherwise it changes directory and then
		/// compares path with GetCurrentDirectoryPath through StringUtil.A. A mismatch returns
		/// false even though the directory has already been changed.
		/// </summary>
		public static bool SetCurrentDirectorySafe(string path) {
			if (Common.StringUtil.A(path)) {
				Common.Log.B(null);
				return false;
			}
			try {
				Directory.SetCurrentDirectory(path);
				if (!Common.StringUtil.A(path, GetCurrentDirectoryPath())) {
					Common.Log.e("Current directory was not changed.");
					return false;
				}
				return true;
			} catch (Exception ex) {
				Common.Log.A(ex, null);
				return false;
			}
		}

		/// <summary>
		/// Null until the first CheckByteArrayAllowed call; after that it holds the cached answer.
		/// </summary>
		private static bool? byteArraysAllowed = null;

		/// <summary>
		/// Only the first call runs the check, so logResult matters only then. The answer is false
		/// when StringUtil.A matches the AssemblyMarker type's name with "ByteArrays", and true
		/// otherwise or when the check throws.
		/// </summary>
		public static bool CheckByteArrayAllowed(bool logResult) {
			if (byteArraysAllowed.HasValue)
				return byteArraysAllowed.Value;
			try {
				if (Common.StringUtil.A(typeof(AssemblyMarker).Name, "ByteArrays")) {
					if (logResult)
						Common.Log.F("OBF");
					byteArraysAllowed = false;
					return false;
				}
				byteArraysAllowed = true;
				return true;
			} catch (Exception ex) {
				Common.Log.A(ex, null);
				byteArraysAllowed = true;
				return true;
			}
		}

		/// <summary>
		/// Exclusive bounds for the two ranges that IsBinaryChar tests.
		/// </summary>
		private static class CharRanges {
			public static char LowStart = '\0';
			public static char LowEnd = '\b';
			public static char HighStart = '\r';
			public static char HighEnd = '\u001a';
		}
	}
}

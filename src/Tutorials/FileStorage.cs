using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Common;

namespace Tutorials {
	/// <summary>
	/// Plain file access for the game. The static members work on whole files and folders; an
	/// instance holds one open stream for the fixed-record stats and recording files. No member
	/// throws: failures are logged and come back as false or null. Relative paths ("Assets/...",
	/// "Content/...") resolve against the working folder. A trailing bool only switches logging of
	/// a missing file; the 3-argument forms take a container label first, which the desktop ignores.
	/// </summary>
	public class FileStorage {
		private FileStream stream;

		#region Files and folders

		public static bool FileExists(string path, bool log = false) {
			if (string.IsNullOrEmpty(path))
				return false;
			try {
				if (File.Exists(path))
					return true;
				if (log)
					Log.e("File does not exist: " + path);
				return false;
			} catch (Exception ex) {
				Log.A(ex, path);
				return false;
			}
		}

		public static bool g(string path, bool log) => FileExists(path, log);

		public static bool Exists(string path, bool log) => FileExists(path, log);

		public static bool FileExists(string label, string path, bool log) => FileExists(path, log);

		public static bool b(string label, string path, bool log) => FileExists(path, log);

		/// <summary>
		/// True if the file is gone afterwards, including when it never existed.
		/// </summary>
		public static bool DeleteFile(string path, bool log) {
			if (string.IsNullOrEmpty(path))
				return false;
			try {
				if (File.Exists(path))
					File.Delete(path);
				return !File.Exists(path);
			} catch (Exception ex) {
				if (log)
					Log.A(ex, path);
				return false;
			}
		}

		public static bool F(string path, bool log) => DeleteFile(path, log);

		public static bool DeleteFile(string label, string path, bool log) => DeleteFile(path, log);

		public static bool A(string label, string path, bool log) => DeleteFile(path, log);

		/// <summary>
		/// Does not overwrite: callers delete the destination first.
		/// </summary>
		public static bool MoveFile(string src, string dst) {
			if (string.IsNullOrEmpty(src) || string.IsNullOrEmpty(dst))
				return false;
			try {
				File.Move(src, dst);
				return true;
			} catch (Exception ex) {
				Log.A(ex, src + " -> " + dst);
				return false;
			}
		}

		/// <summary>
		/// Overwrites the destination.
		/// </summary>
		public static bool CopyFile(string src, string dst, bool log) {
			if (string.IsNullOrEmpty(src) || string.IsNullOrEmpty(dst))
				return false;
			try {
				if (!File.Exists(src)) {
					if (log)
						Log.e("File does not exist: " + src);
					return false;
				}
				File.Copy(src, dst, true);
				return true;
			} catch (Exception ex) {
				Log.A(ex, src + " -> " + dst);
				return false;
			}
		}

		public static bool C(string src, string dst, bool log) => CopyFile(src, dst, log);

		public static bool Copy(string src, string dst, bool log) => CopyFile(src, dst, log);

		/// <summary>
		/// Null if the file is missing.
		/// </summary>
		public static long? GetLength(string path, bool log) {
			if (!FileExists(path, log))
				return null;
			try {
				return new FileInfo(path).Length;
			} catch (Exception ex) {
				Log.A(ex, path);
				return null;
			}
		}

		public static long? GetSize(string path, bool log) => GetLength(path, log);

		public static byte[] ReadAllBytes(string path) {
			if (!FileExists(path, true))
				return null;
			try {
				return File.ReadAllBytes(path);
			} catch (Exception ex) {
				Log.A(ex, path);
				return null;
			}
		}

		public static byte[] H(string path) => ReadAllBytes(path);

		/// <summary>
		/// Creates or overwrites the file.
		/// </summary>
		public static bool WriteAllBytes(string path, byte[] data) {
			if (string.IsNullOrEmpty(path) || data == null)
				return false;
			try {
				File.WriteAllBytes(path, data);
				return true;
			} catch (Exception ex) {
				Log.A(ex, path);
				return false;
			}
		}

		public static bool A(string path, byte[] data) => WriteAllBytes(path, data);

		public static bool DirectoryExists(string path, bool log) {
			if (string.IsNullOrEmpty(path))
				return false;
			try {
				if (Directory.Exists(path))
					return true;
				if (log)
					Log.e("Folder does not exist: " + path);
				return false;
			} catch (Exception ex) {
				Log.A(ex, path);
				return false;
			}
		}

		public static bool H(string path, bool log) => DirectoryExists(path, log);

		/// <summary>
		/// True if the folder exists afterwards.
		/// </summary>
		public static bool CreateDirectory(string path, bool log) {
			if (string.IsNullOrEmpty(path))
				return false;
			try {
				Directory.CreateDirectory(path);
				return Directory.Exists(path);
			} catch (Exception ex) {
				if (log)
					Log.A(ex, path);
				return false;
			}
		}

		public static bool E(string path, bool log) => CreateDirectory(path, log);

		/// <summary>
		/// UTF-8 text; null on failure.
		/// </summary>
		public static string ReadText(string path) {
			if (!FileExists(path, true))
				return null;
			try {
				return File.ReadAllText(path, Encoding.UTF8);
			} catch (Exception ex) {
				Log.A(ex, path);
				return null;
			}
		}

		/// <summary>
		/// Reads the structure from a file of exactly its marshalled size.
		/// </summary>
		public static bool RestoreStruct<T>(string path, ref T value) where T : struct {
			byte[] data = ReadAllBytes(path);
			if (data == null)
				return false;
			return Utility.FillStructFromBytes(data, ref value);
		}

		#endregion

		#region JSON

		/// <summary>
		/// Newtonsoft JSON; default on failure.
		/// </summary>
		public static T ReadJson<T>(string path, bool log) {
			if (!FileExists(path, log))
				return default(T);
			bool ok;
			return ReadJson<T>(path, out ok);
		}

		public static T d<T>(string path, bool log) => ReadJson<T>(path, log);

		/// <summary>
		/// ok is false if the file is missing, the JSON is bad or the result is null.
		/// </summary>
		public static T ReadJson<T>(string path, out bool ok) {
			ok = false;
			string text = ReadText(path);
			if (text == null)
				return default(T);
			try {
				T data = JsonConvert.DeserializeObject<T>(text);
				ok = data != null;
				return data;
			} catch (Exception ex) {
				Log.A(ex, path);
				return default(T);
			}
		}

		public static T A<T>(string path, out bool ok) => ReadJson<T>(path, out ok);

		public static T ReadJson<T>(string label, string path, out bool ok) => ReadJson<T>(path, out ok);

		public static T A<T>(string label, string path, out bool ok) => ReadJson<T>(path, out ok);

		public static bool WriteJson<T>(string path, T data) {
			if (string.IsNullOrEmpty(path))
				return false;
			try {
				File.WriteAllText(path, JsonConvert.SerializeObject(data), Encoding.UTF8);
				return true;
			} catch (Exception ex) {
				Log.A(ex, path);
				return false;
			}
		}

		public static bool A<T>(string path, T data) => WriteJson<T>(path, data);

		public static bool WriteJson<T>(string label, string path, T data) => WriteJson<T>(path, data);

		public static bool A<T>(string label, string path, T data) => WriteJson<T>(path, data);

		#endregion

		#region Names

		/// <summary>
		/// True for game content (opened through TitleContainer), false for a loose file given by
		/// a rooted path.
		/// </summary>
		public static bool IsContentPath(string name) {
			if (string.IsNullOrEmpty(name))
				return false;
			try {
				return !Path.IsPathRooted(name);
			} catch (Exception ex) {
				Log.A(ex, name);
				return false;
			}
		}

		public static bool J(string name) => IsContentPath(name);

		/// <summary>
		/// The asset name ContentManager.Load expects: no leading "Content/", no ".xnb".
		/// </summary>
		public static string GetContentName(string name, bool unused) {
			if (string.IsNullOrEmpty(name))
				return name;
			string result = name.Replace('\\', '/');
			if (result.StartsWith("Content/", StringComparison.OrdinalIgnoreCase))
				result = result.Substring("Content/".Length);
			if (result.EndsWith(".xnb", StringComparison.OrdinalIgnoreCase))
				result = result.Substring(0, result.Length - ".xnb".Length);
			return result;
		}

		public static string G(string name, bool unused) => GetContentName(name, unused);

		/// <summary>
		/// The file name without folder and extension.
		/// </summary>
		public static string GetFileName(string path) {
			if (string.IsNullOrEmpty(path))
				return path;
			try {
				return Path.GetFileNameWithoutExtension(path);
			} catch (Exception ex) {
				Log.A(ex, path);
				return null;
			}
		}

		#endregion

		#region Open stream

		/// <summary>
		/// Opens an existing file; readOnly false also allows writing.
		/// </summary>
		public bool Open(string path, bool readOnly) {
			if (readOnly)
				return OpenStream(path, FileMode.Open, FileAccess.Read, true);
			return OpenStream(path, FileMode.Open, FileAccess.ReadWrite, true);
		}

		public bool OpenReadOnly(string path, bool log) {
			return OpenStream(path, FileMode.Open, FileAccess.Read, log);
		}

		public bool C(string path, bool log) => OpenReadOnly(path, log);

		/// <summary>
		/// Creates or truncates the file for writing.
		/// </summary>
		public bool OpenNew(string path) {
			return OpenStream(path, FileMode.Create, FileAccess.Write, true);
		}

		/// <summary>
		/// Appends, creating the file if needed.
		/// </summary>
		public bool OpenAppend(string path) {
			return OpenStream(path, FileMode.Append, FileAccess.Write, true);
		}

		private bool OpenStream(string path, FileMode mode, FileAccess access, bool log) {
			Close();
			if (string.IsNullOrEmpty(path))
				return false;
			if (mode == FileMode.Open && !FileExists(path, log))
				return false;
			try {
				stream = new FileStream(path, mode, access, access == FileAccess.Read ? FileShare.Read : FileShare.None);
				return true;
			} catch (Exception ex) {
				Log.A(ex, path);
				stream = null;
				return false;
			}
		}

		public bool CanWrite() {
			return stream != null && stream.CanWrite;
		}

		/// <summary>
		/// True if no stream is open or nothing is left to read.
		/// </summary>
		public bool AtEnd() {
			if (stream == null)
				return true;
			try {
				return stream.Position >= stream.Length;
			} catch (Exception ex) {
				Log.A(ex, null);
				return true;
			}
		}

		/// <summary>
		/// May be called again on a closed file.
		/// </summary>
		public void Close() {
			if (stream == null)
				return;
			try {
				stream.Dispose();
			} catch (Exception ex) {
				Log.A(ex, null);
			}
			stream = null;
		}

		public void F() => Close();

		/// <summary>
		/// Exactly count bytes, or null (also at the end of the file).
		/// </summary>
		public byte[] ReadBytes(int count) {
			if (stream == null || !stream.CanRead || count < 0)
				return null;
			try {
				byte[] data = new byte[count];
				int done = 0;
				while (done < count) {
					int read = stream.Read(data, done, count - done);
					if (read <= 0)
						return null;
					done += read;
				}
				return data;
			} catch (Exception ex) {
				Log.A(ex, null);
				return null;
			}
		}

		public bool WriteBytes(byte[] data) {
			if (data == null || !CanWrite())
				return false;
			try {
				stream.Write(data, 0, data.Length);
				return true;
			} catch (Exception ex) {
				Log.A(ex, null);
				return false;
			}
		}

		#endregion
	}
}

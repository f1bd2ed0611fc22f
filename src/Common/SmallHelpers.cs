using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Engine;
using Microsoft.Xna.Framework;

namespace Common {
	/// <summary>
	/// Bools as text for logs, and as sbyte flags for files.
	/// </summary>
	public static class BoolText {
		public static string Full(bool value) {
			return value ? "True" : "False";
		}

		public static string ToText(bool value) => Full(value);

		public static string Short(bool value) {
			return value ? "T" : "F";
		}

		public static string B(bool value) => Short(value);

		public static sbyte ToSByte(bool value) {
			return value ? (sbyte)1 : (sbyte)0;
		}
	}

	public static class SByteToBool {
		/// <summary>
		/// Any non-zero flag is true.
		/// </summary>
		public static bool Convert(sbyte value) {
			return value != 0;
		}
	}

	public static class MatrixUtil {
		public static Matrix Scale(float x, float y, float z) {
			return Matrix.CreateScale(x, y, z);
		}

		public static Matrix A(float x, float y, float z) => Scale(x, y, z);
	}

	/// <summary>
	/// File name and path helpers. Paths use '/' as the separator.
	/// </summary>
	public static class FileNameUtil {
		/// <summary>
		/// Turns every '\' into '/'.
		/// </summary>
		public static string Normalize(string path) {
			if (path == null)
				return null;
			return path.Replace('\\', '/');
		}

		public static string B(string path) => Normalize(path);

		/// <summary>
		/// Just the file name, for logs.
		/// </summary>
		public static string FileName(string path) {
			if (path == null)
				return null;
			return Path.GetFileName(Normalize(path));
		}

		public static string c(string path) => FileName(path);

		/// <summary>
		/// The folder part of path ("" when there is none).
		/// </summary>
		public static string GetDirectory(string path) {
			if (path == null)
				return null;
			return Normalize(Path.GetDirectoryName(Normalize(path)) ?? "");
		}

		/// <summary>
		/// path without its extension; nameOnly also drops the folder.
		/// </summary>
		public static string WithoutExtension(string path, bool nameOnly) {
			if (path == null)
				return null;
			string normal = Normalize(path);
			string name = Path.GetFileNameWithoutExtension(normal);
			if (nameOnly)
				return name;
			string folder = Normalize(Path.GetDirectoryName(normal));
			if (string.IsNullOrEmpty(folder))
				return name;
			return folder + "/" + name;
		}
	}

	public static class CharUtil {
		/// <summary>
		/// True for an ASCII letter or digit, or for a space, '_', '-' or '.' when allowed.
		/// </summary>
		public static bool IsAlphanumeric(char ch, bool allowSpace, bool allowUnderscore, bool allowDash, bool allowDot) {
			if (char.IsAsciiLetterOrDigit(ch))
				return true;
			switch (ch) {
				case ' ':
					return allowSpace;
				case '_':
					return allowUnderscore;
				case '-':
					return allowDash;
				case '.':
					return allowDot;
				default:
					return false;
			}
		}
	}

	public static class LayoutHelper {
		public static void Set(ref Vector2 v, float x, float y) {
			v.X = x;
			v.Y = y;
		}

		public static void A(ref Vector2 v, float x, float y) => Set(ref v, x, y);
	}

	public static class VectorUtil {
		public static void Set(ref Vector3 v, float x, float y, float z) {
			v.X = x;
			v.Y = y;
			v.Z = z;
		}
	}

	public static class DimensionOps {
		/// <summary>
		/// The rectangle moved by (dx, dy), same size.
		/// </summary>
		public static Dimension Offset(Dimension d, float dx, float dy) {
			return new Dimension(d.X + dx, d.Y + dy, d.W, d.H);
		}
	}

	/// <summary>
	/// Unix-style seconds (since 1970-01-01) from a date; the date's kind is not converted.
	/// </summary>
	public static class TimeConvert {
		public static long ToSeconds(DateTime time) {
			return (long)Math.Floor((time - DateTime.UnixEpoch).TotalSeconds);
		}
	}

	public static class DateConvert {
		public static DateTime FromSeconds(long seconds) {
			return new DateTime(1970, 1, 1).AddSeconds(seconds);
		}
	}

	/// <summary>
	/// Puts text on the system clipboard through SDL, which MonoGame DesktopGL already loads.
	/// </summary>
	public static class ClipboardUtil {
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate int SetClipboardTextFn(IntPtr utf8Text);

		private static readonly string[] libraryNames = { "libSDL2-2.0.so.0", "SDL2.dll", "libSDL2-2.0.0.dylib", "libSDL2.so", "SDL2" };
		private static bool looked = false;
		private static SetClipboardTextFn setClipboardText = null;

		private static SetClipboardTextFn Find() {
			if (looked)
				return setClipboardText;
			looked = true;
			foreach (string name in libraryNames) {
				IntPtr library;
				if (!NativeLibrary.TryLoad(name, typeof(ClipboardUtil).Assembly, null, out library)
					&& !NativeLibrary.TryLoad(name, out library))
					continue;
				IntPtr function;
				if (NativeLibrary.TryGetExport(library, "SDL_SetClipboardText", out function)) {
					setClipboardText = Marshal.GetDelegateForFunctionPointer<SetClipboardTextFn>(function);
					break;
				}
			}
			if (setClipboardText == null)
				Log.Warning("No clipboard: SDL_SetClipboardText not found.");
			return setClipboardText;
		}

		public static bool IsAvailable() {
			return Find() != null;
		}

		public static bool SetText(string text) {
			SetClipboardTextFn fn = Find();
			if (fn == null)
				return false;
			IntPtr utf8 = Marshal.StringToCoTaskMemUTF8(text ?? "");
			try {
				if (fn(utf8) != 0) {
					Log.Warning("Could not copy to the clipboard.");
					return false;
				}
				return true;
			} finally {
				Marshal.FreeCoTaskMem(utf8);
			}
		}
	}

	public static class AsyncRunner {
		/// <summary>
		/// Runs the async work on the thread pool and waits for its result, so a caller holding a
		/// synchronization context cannot deadlock.
		/// </summary>
		public static T RunSync<T>(Func<Task<T>> work) {
			return Task.Run(work).GetAwaiter().GetResult();
		}
	}

	public static class Startup {
		/// <summary>
		/// One-time network set-up before the first WebClient. On .NET the defaults (system TLS
		/// versions, no connection limit to raise) already do, so there is nothing to set.
		/// </summary>
		public static void Network() {
		}

		public static void A() => Network();
	}

	/// <summary>
	/// The local wall-clock time of day.
	/// </summary>
	public class Clock {
		public int Hour { get; set; }
		public int Minute { get; set; }

		public static Clock Now() {
			DateTime now = DateTime.Now;
			return new Clock { Hour = now.Hour, Minute = now.Minute };
		}
	}
}

using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

namespace Common {
	/// <summary>
	/// The game's log. Every message goes to the console and, once A(folder, name, fresh) has
	/// opened it, to the log file, one line per message. Errors are counted so NE can tell the
	/// publish test whether any were logged. Safe to call from any thread.
	/// </summary>
	public static class Log {
		/// <summary>
		/// An optional category passed to the markers; the code passes null everywhere. Because it
		/// converts to string, a bare null picks the category overload of b, c, F and Warn.
		/// </summary>
		public sealed class LogCategory {
			public string Name;

			public LogCategory(string name) {
				Name = name;
			}

			public static implicit operator string(LogCategory category) => category?.Name;
		}

		public enum MessageId {
			BadArgument,
			InvalidScale
		}

		/// <summary>
		/// Times a piece of work: the clock starts when it is created, and Stop logs the time taken.
		/// </summary>
		public sealed class CallSite {
			private readonly string name;
			private readonly Stopwatch watch;

			public CallSite(string name) {
				this.name = name;
				watch = Stopwatch.StartNew();
			}

			public void Stop() {
				watch.Stop();
				Info(name + " took " + watch.ElapsedMilliseconds.ToString() + " ms.");
			}

			public void a() => Stop();
		}

		private enum Level {
			Info,
			Warning,
			Error
		}

		private static readonly object sync = new object();
		private static StreamWriter file = null;
		private static int errorCount = 0;
		/// <summary>The log file's path, or null before Open.</summary>
		public static string FilePath = null;

		/// <summary>
		/// True once any error has been logged.
		/// </summary>
		public static bool HasErrors {
			get { return errorCount > 0; }
		}

		public static bool NE => HasErrors;

		#region Output

		/// <summary>
		/// Opens the log file fileName in folder (created if missing). fresh starts an empty file,
		/// otherwise lines are appended. Without a file, messages still reach the console.
		/// </summary>
		public static void Open(string folder, string fileName, bool fresh) {
			lock (sync) {
				try {
					if (file != null) {
						file.Dispose();
						file = null;
					}
					string path = fileName;
					if (!string.IsNullOrEmpty(folder)) {
						Directory.CreateDirectory(folder);
						path = Path.Combine(folder, fileName);
					}
					file = new StreamWriter(path, !fresh);
					FilePath = path;
					file.AutoFlush = true;
				} catch (System.Exception ex) {
					file = null;
					Console.WriteLine("Could not open log file " + fileName + ": " + ex.Message);
				}
			}
		}

		public static void A(string folder, string fileName, bool fresh) => Open(folder, fileName, fresh);

		private static void Output(Level level, string text, bool toConsole = true, bool toFile = true) {
			string prefix;
			switch (level) {
				case Level.Error:
					prefix = "E ";
					break;
				case Level.Warning:
					prefix = "W ";
					break;
				default:
					prefix = "I ";
					break;
			}
			string line = DateTime.Now.ToString("HH:mm:ss.fff") + " " + prefix + (text ?? "(null)");
			lock (sync) {
				if (level == Level.Error)
					errorCount++;
				if (toConsole)
					Console.WriteLine(line);
				if (toFile && file != null) {
					try {
						file.WriteLine(line);
					} catch (IOException ex) {
						Console.WriteLine("Could not write to log file: " + ex.Message);
					}
				}
			}
		}

		private static void Mark(string kind, LogCategory category, string filePath, int lineNumber) {
			string text = kind + " at " + Path.GetFileName(filePath ?? "") + ":" + lineNumber.ToString();
			if (category != null)
				text += " [" + category.Name + "]";
			Output(Level.Error, text);
		}

		#endregion

		#region Messages

		public static void Error(string text) {
			Output(Level.Error, text);
		}

		public static void e(string text) => Error(text);
		public static void E(string text) => Error(text);
		public static void DevError(string text) => Error(text);
		public static void DBG_Error(string text) => Error(text);

		public static void Warning(string text) {
			Output(Level.Warning, text);
		}

		public static void Warn(string text) => Warning(text);
		public static void d(string text) => Warning(text);
		public static void C(string text) => Warning(text);

		public static void Info(string text) {
			Output(Level.Info, text);
		}

		public static void c(string text) => Info(text);
		public static void D(string text) => Info(text);
		public static void F(string text) => Info(text);
		public static void Debug(string text) => Info(text);
		public static void b(string text) => Info(text);
		public static void Both(string text) => Info(text);
		public static void ToBothAny(string text) => Info(text);

		/// <summary>
		/// Writes to the log file only.
		/// </summary>
		public static void ToFile(string text) {
			Output(Level.Info, text, false, true);
		}

		/// <summary>
		/// Logs msg as an error when ok is false; returns ok.
		/// </summary>
		public static bool Assert(bool ok, string msg, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) {
			if (!ok)
				Output(Level.Error, "Assertion failed at " + Path.GetFileName(filePath ?? "") + ":" + lineNumber.ToString() + ": " + msg);
			return ok;
		}

		public static bool B(bool ok, string msg, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) => Assert(ok, msg, filePath, lineNumber);
		public static bool a(bool ok, string msg, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) => Assert(ok, msg, filePath, lineNumber);
		public static bool DebugAssert(bool ok, string msg, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) => Assert(ok, msg, filePath, lineNumber);

		public static void Exception(System.Exception ex, string context = null) {
			string text = "Exception";
			if (!string.IsNullOrEmpty(context))
				text += " (" + context + ")";
			Output(Level.Error, text + ": " + (ex == null ? "(null)" : ex.ToString()));
		}

		public static void A(System.Exception ex, string context = null) => Exception(ex, context);
		public static void LogException(System.Exception ex, string context = null) => Exception(ex, context);
		public static void DBG_Exception(System.Exception ex, string context = null) => Exception(ex, context);

		public static void Report(MessageId id, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) {
			string kind;
			switch (id) {
				case MessageId.BadArgument:
					kind = "Bad argument";
					break;
				case MessageId.InvalidScale:
					kind = "Invalid scale";
					break;
				default:
					kind = id.ToString();
					break;
			}
			Mark(kind, null, filePath, lineNumber);
		}

		#endregion

		#region Markers

		// Each marker logs "<kind> at <file>:<line>" as an error; the code calls them on paths
		// that should not be reached, mostly with a null category.

		public static void NullArgument(LogCategory category, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) {
			Mark("Null argument", category, filePath, lineNumber);
		}

		public static void B(LogCategory category, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) => NullArgument(category, filePath, lineNumber);
		public static void DBG_Null(LogCategory category, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) => NullArgument(category, filePath, lineNumber);

		public static void Missing(LogCategory category, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) {
			Mark("Missing object", category, filePath, lineNumber);
		}

		public static void MissingData(LogCategory category, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) => Missing(category, filePath, lineNumber);
		public static void b(LogCategory category, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) => Missing(category, filePath, lineNumber);
		public static void Break(LogCategory category, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) => Missing(category, filePath, lineNumber);
		public static void Write(LogCategory category, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) => Missing(category, filePath, lineNumber);
		public static void Warn(LogCategory category, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) => Missing(category, filePath, lineNumber);

		public static void InvalidValue(LogCategory category, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) {
			Mark("Invalid value", category, filePath, lineNumber);
		}

		public static void InvalidIndex(LogCategory category, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) => InvalidValue(category, filePath, lineNumber);
		public static void DBG_Invalid(LogCategory category, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) => InvalidValue(category, filePath, lineNumber);
		public static void Wrong(LogCategory category, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) => InvalidValue(category, filePath, lineNumber);
		public static void h(LogCategory category, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) => InvalidValue(category, filePath, lineNumber);

		public static void NotSupported(LogCategory category, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) {
			Mark("Not supported", category, filePath, lineNumber);
		}

		public static void Unsupported(LogCategory category, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) => NotSupported(category, filePath, lineNumber);
		public static void F(LogCategory category, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) => NotSupported(category, filePath, lineNumber);

		public static void Unexpected(LogCategory category, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) {
			Mark("Unexpected case", category, filePath, lineNumber);
		}

		public static void c(LogCategory category, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) => Unexpected(category, filePath, lineNumber);
		public static void DBG_Default(LogCategory category, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) => Unexpected(category, filePath, lineNumber);

		public static void Failed(LogCategory category, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) {
			Mark("Failed", category, filePath, lineNumber);
		}

		public static void Fail(LogCategory category, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) => Failed(category, filePath, lineNumber);
		public static void Failure(LogCategory category, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) => Failed(category, filePath, lineNumber);
		public static void Fault(LogCategory category, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) => Failed(category, filePath, lineNumber);
		public static void InternalError(LogCategory category, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) => Failed(category, filePath, lineNumber);
		public static void A(LogCategory category, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) => Failed(category, filePath, lineNumber);

		public static void Bug(LogCategory category, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) {
			Mark("Bug", category, filePath, lineNumber);
		}

		public static void AssertFail(LogCategory category, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) => Bug(category, filePath, lineNumber);

		public static void Reentry(LogCategory category, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) {
			Mark("Re-entered", category, filePath, lineNumber);
		}

		public static void i(LogCategory category, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) => Reentry(category, filePath, lineNumber);

		public static void OutOfOrder(LogCategory category, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) {
			Mark("Called out of order", category, filePath, lineNumber);
		}

		/// <summary>
		/// A note that a path was taken, not an error.
		/// </summary>
		public static void Trace(LogCategory category, [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0) {
			string text = "Trace at " + Path.GetFileName(filePath ?? "") + ":" + lineNumber.ToString();
			if (category != null)
				text += " [" + category.Name + "]";
			Output(Level.Info, text);
		}

		#endregion
	}
}

using System;
using System.IO;
using Common;

namespace Tutorials {
	/// <summary>
	/// Lists the entries of one folder that a filter accepts: Open, Begin, Next until null, End,
	/// Close.
	/// </summary>
	public class FolderScanner {
		/// <summary>
		/// index counts every entry offered so far; name includes the extension.
		/// </summary>
		public delegate bool FileFilter(int index, string name, string path);

		private string folder;

		private FileFilter filter;

		private bool filesOnly;

		private string[] entries;

		private int position;

		/// <summary>
		/// False for a missing folder, which is a normal case and not logged.
		/// </summary>
		public bool Open(string dir, FileFilter fileFilter, bool filesOnly) {
			Close();
			if (string.IsNullOrEmpty(dir))
				return false;
			try {
				if (!Directory.Exists(dir))
					return false;
			} catch (Exception ex) {
				Log.A(ex, dir);
				return false;
			}
			folder = dir;
			filter = fileFilter;
			this.filesOnly = filesOnly;
			return true;
		}

		/// <summary>
		/// Takes the folder's entries, sorted by name.
		/// </summary>
		public bool Begin() {
			if (folder == null)
				return false;
			try {
				entries = filesOnly ? Directory.GetFiles(folder) : Directory.GetFileSystemEntries(folder);
				Array.Sort(entries, StringComparer.Ordinal);
				position = 0;
				return true;
			} catch (Exception ex) {
				Log.A(ex, folder);
				entries = null;
				return false;
			}
		}

		/// <summary>
		/// The next accepted entry's file name, or null when none is left.
		/// </summary>
		public string Next() {
			if (entries == null)
				return null;
			while (position < entries.Length) {
				int index = position++;
				string name = Path.GetFileName(entries[index]);
				string path = GetFullPath(name);
				if (filter == null || filter(index, name, path))
					return name;
			}
			return null;
		}

		public void End() {
			entries = null;
			position = 0;
		}

		public void Close() {
			End();
			folder = null;
			filter = null;
		}

		public string GetFullPath(string fileName) {
			return folder + "/" + fileName;
		}
	}
}

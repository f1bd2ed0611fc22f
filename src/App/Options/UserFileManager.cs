using System;
using System.IO;
using Common;
using Tutorials;

namespace App.Options
{
	/// <summary>
	/// Builds the paths of one user's files: "&lt;folder&gt;/&lt;user name&gt;.&lt;ext&gt;" (options, games
	/// options, favourites, stats, awards), and writes the user file itself.
	/// </summary>
	public class UserFileManager
	{
		/// <summary>
		/// Extension of the user (profile) file that SaveUser writes.
		/// </summary>
		public const string UserFileExtension = ".usr";

		/// <summary>
		/// The user's data folder, where SaveUser writes the user file.
		/// </summary>
		public string Folder { get; private set; }

		/// <summary>
		/// The user's name, the base name of every user file.
		/// </summary>
		public string UserName { get; private set; }

		public UserFileManager(string folder, string userName)
		{
			Folder = folder;
			UserName = userName;
		}

		/// <summary>
		/// Returns "&lt;folder&gt;/&lt;user name&gt;.&lt;ext&gt;"; ext may come with or without its dot.
		/// The folder is always created, because some callers write through the path they get
		/// with forWrite false. The last flag is not used, so one folder and extension always give
		/// one path. Null when the folder, the extension or the user name is missing.
		/// </summary>
		public string GetUserFilePath(string folder, string ext, bool forWrite, bool unused)
		{
			if (string.IsNullOrEmpty(folder) || string.IsNullOrEmpty(ext))
			{
				Log.e("No folder or extension for a user file.");
				return null;
			}
			string name = GetFileBaseName();
			if (string.IsNullOrEmpty(name))
			{
				Log.e("User not setup.");
				return null;
			}
			if (!ext.StartsWith("."))
			{
				ext = "." + ext;
			}
			if (!FileStorage.CreateDirectory(folder, true))
			{
				return null;
			}
			return folder.TrimEnd('/', '\\') + "/" + name + ext;
		}

		public string A(string folder, string ext, bool forWrite, bool unused) => GetUserFilePath(folder, ext, forWrite, unused);

		public string GetFilePath(string folder, string ext, bool forWrite, bool unused) => GetUserFilePath(folder, ext, forWrite, unused);

		public string CreateFilePath(string folder, string ext, bool forWrite, bool unused) => GetUserFilePath(folder, ext, forWrite, unused);

		/// <summary>
		/// Writes the profile as JSON to the user file in Folder. The profile decides what is
		/// written through its JSON attributes. The flags are not used.
		/// </summary>
		public bool SaveUser(UserProfile profile, bool unused, bool unused2)
		{
			if (profile == null)
			{
				Log.e("No user.");
				return false;
			}
			string path = GetUserFilePath(Folder, UserFileExtension, true, false);
			if (string.IsNullOrEmpty(path))
			{
				return false;
			}
			return FileStorage.WriteJson<UserProfile>(path, profile);
		}

		/// <summary>
		/// The user name with characters a file name cannot hold replaced by '_'.
		/// </summary>
		private string GetFileBaseName()
		{
			if (string.IsNullOrEmpty(UserName))
			{
				return null;
			}
			char[] name = UserName.ToCharArray();
			char[] invalid = Path.GetInvalidFileNameChars();
			for (int i = 0; i < name.Length; i++)
			{
				if (Array.IndexOf(invalid, name[i]) >= 0)
				{
					name[i] = '_';
				}
			}
			return new string(name);
		}
	}
}

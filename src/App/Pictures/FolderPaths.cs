using System;
using System.IO;
using Common;

namespace App.Pictures
{
	/// <summary>
	/// Folders under the user's application data (Environment.SpecialFolder.ApplicationData, or
	/// $HOME/.local/share where that is not set).
	/// </summary>
	public static class FolderPaths
	{
		/// <summary>
		/// Returns "&lt;user data&gt;/&lt;appFolder&gt;/&lt;sub&gt;" (no sub when it is empty), created when
		/// create is true. Null if the folder cannot be made.
		/// </summary>
		public static string Get(string appFolder, string sub, bool create)
		{
			try
			{
				string root = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
				if (string.IsNullOrEmpty(root))
				{
					root = Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? ".", ".local", "share");
				}
				string path = root.Replace('\\', '/').TrimEnd('/');
				if (!string.IsNullOrEmpty(appFolder))
				{
					path += "/" + appFolder;
				}
				if (!string.IsNullOrEmpty(sub))
				{
					path += "/" + sub;
				}
				if (create)
				{
					Directory.CreateDirectory(path);
				}
				return path;
			}
			catch (Exception ex)
			{
				Log.A(ex, appFolder + "/" + sub);
				return null;
			}
		}
	}
}

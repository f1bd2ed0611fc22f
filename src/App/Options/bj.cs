using System;
using Common;
using Tutorials;

namespace App.Options {
	/// <summary>
	/// Kinds of the platform set-up record bj.bsa.
	/// </summary>
	public static class bG {
		public enum brm {
			BNm
		}

		public enum brn {
			BNS
		}
	}

	/// <summary>
	/// Settings of the device rather than of a player (sound on, language, last player, board
	/// texture quality), kept in one file of the game's store.
	/// </summary>
	public class bj {
		private const string FileName = "Device.dat";
		private const float FileVersion = 7f;

		/// <summary>
		/// Screen rotation on mobile.
		/// </summary>
		public enum RotationSetting : sbyte {
			Off = 0,
			On = 1,
			BOq = 2
		}

		/// <summary>
		/// What the host tells the settings when it sets them up: platform kinds, game and user
		/// file versions, the game's title.
		/// </summary>
		public struct bsa {
			public bG.brm BOS;
			public bG.brn BOs;
			public float BOT;
			public float BOt;
			public string BOU;
			public bool BOx;
		}

		/// <summary>
		/// The saved device settings.
		/// </summary>
		public class DeviceOptions {
			public float FileVersion = bj.FileVersion;
			public bool SoundOn = true;
			public bool MenuSoundsOn = true;
			public float? MenuSoundsVolume;
			public string LanguageName;
			public bool LanguageWasSet;
			public bool AlwaysLoadLastUser = true;
			public string LastUserName;
			public sbyte BoardTexQuality;
			public CalendarDate LastVersionCheckDate;
			public GamePadCursor.Settings? CursorSettings;
		}

		/// <summary>
		/// News for the player; BNy is set when there are new awards to look at.
		/// </summary>
		public class NewsInfo {
			public bool BNy;
		}

		private readonly GameContext context;
		private readonly FileStore store;
		private bsa setup;

		public DeviceOptions aeJ = new DeviceOptions();
		/// <summary>
		/// Null: the game has no news source.
		/// </summary>
		public NewsInfo aej;
		/// <summary>
		/// The pad cursor, whose settings (the controllers page) are kept with these.
		/// </summary>
		public GamePadCursor Cursor;

		public bj(GameContext context, ref bsa setup, FileStore store) {
			this.context = context;
			this.setup = setup;
			this.store = store;
			Log.B(context != null, "No program.");
		}

		/// <summary>
		/// The title the host was set up with.
		/// </summary>
		public string GetTitle() {
			return setup.BOU;
		}

		public GameContext.StartupSettings D() {
			return new GameContext.StartupSettings();
		}

		/// <summary>
		/// Loads the saved settings; a missing or unreadable file, or one of another version,
		/// leaves the defaults.
		/// </summary>
		public bool b() {
			string path = GetPath();
			if (store == null || !FileStorage.FileExists(path)) {
				return false;
			}
			bool ok;
			DeviceOptions loaded = store.DeserializeObjectX<DeviceOptions>(null, path, out ok);
			if (!ok || loaded == null) {
				Log.e("Could not read the device settings.");
				return false;
			}
			if (!FloatCompare.A(loaded.FileVersion, FileVersion)) {
				Log.e("Invalid version in device settings (" + loaded.FileVersion + " not " + FileVersion + ")");
				return false;
			}
			aeJ = loaded;
			if (aeJ.CursorSettings != null && Cursor != null) {
				GamePadCursor.Settings cursorSettings = aeJ.CursorSettings.Value;
				Cursor.SetSettings(ref cursorSettings);
			}
			return true;
		}

		/// <summary>
		/// Saves the settings. Without force the file is only written when it does not exist yet.
		/// </summary>
		public bool A(bool force) {
			string path = GetPath();
			if (store == null) {
				Log.e("No store.");
				return false;
			}
			if (!force && FileStorage.FileExists(path)) {
				return true;
			}
			aeJ.FileVersion = FileVersion;
			aeJ.CursorSettings = Cursor?.GetSettings();
			return store.Serialize<DeviceOptions>(null, path, aeJ);
		}

		private string GetPath() {
			return GameContext.A(GameContext.FolderKind.azW, FileName);
		}
	}
}

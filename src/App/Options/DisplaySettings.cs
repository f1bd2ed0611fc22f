using System;
using App.Pictures;
using Common;
using Tutorials;

namespace App.Options {
	/// <summary>
	/// The host's settings: game name and version, the user-file set-up, the device settings
	/// (aEW), the country flags (aEx), the picture locator and the size of the table the camera
	/// shows.
	/// </summary>
	public class DisplaySettings {
		/// <summary>
		/// Kinds of title picture the host can give.
		/// </summary>
		public enum brt {
			MainTitle = 0
		}

		/// <summary>
		/// Start-up choices of the user-file set-up.
		/// </summary>
		public enum brv {
			BnW,
			Bnw
		}

		/// <summary>
		/// Platform class of the start-up record (1 mobile, 4 desktop).
		/// </summary>
		public enum bru {
			Mobile = 1,
			Desktop = 4
		}

		/// <summary>
		/// Gives the file of a title picture, or null.
		/// </summary>
		public delegate string c(brt kind);

		/// <summary>
		/// The start-up record of the user-file set-up.
		/// </summary>
		public struct d {
			public brv BnX;
			public brv BOa;
			public bool Bnx;
			public bool BOb;
			public bool BOB;
			public bool BOD;
			public bru BOd;
		}

		/// <summary>
		/// Size of the table when there is no camera.
		/// </summary>
		private const float DefaultTableSize = 60f;

		private readonly GameBoard board;
		private readonly string gameName;
		private readonly float gameVersion;
		private readonly c titleProvider;
		private float userFileVersion;
		private sbyte userFileFormat;
		private FileStore store;
		private Type extraDataType;
		private d startup;
		private GamePadCursor cursor;
		private bool ready;
		private ManagedTexture titleTexture;

		/// <summary>
		/// The device settings; made by A(ref bj.bsa, ...).
		/// </summary>
		public bj aEW;
		public CountryFlags aEx;

		public DisplaySettings(GameBoard board, string gameName, float gameVersion, c titleProvider) {
			this.board = board;
			this.gameName = gameName;
			this.gameVersion = gameVersion;
			this.titleProvider = titleProvider;
			Log.B(board != null, "No program.");
			aEx = new CountryFlags(board, this);
		}

		public string GetGameName() {
			return gameName;
		}

		public float GetGameVersion() {
			return gameVersion;
		}

		/// <summary>
		/// Type of the game's extra data kept in each player's profile.
		/// </summary>
		public Type GetExtraDataType() {
			return extraDataType;
		}

		public FileStore GetStore() {
			return store;
		}

		/// <summary>
		/// Sets up the players' files: version and format of the files, the store, the type of the
		/// game's extra data and the start-up record.
		/// </summary>
		public void A(float fileVersion, sbyte fileFormat, FileStore fileStore, object unused1, Type extraType, object unused2, object unused3, object unused4, object unused5, ref d startupRecord) {
			userFileVersion = fileVersion;
			userFileFormat = fileFormat;
			store = fileStore;
			extraDataType = extraType;
			startup = startupRecord;
		}

		/// <summary>
		/// Where picture sheets find their files.
		/// </summary>
		public void A(PictureSheet.FileLocator locator) {
			PictureSheet.SetFileLocator(locator);
		}

		/// <summary>
		/// Marks the set-up complete.
		/// </summary>
		public void A(bool complete) {
			ready = complete;
		}

		public bool IsReady() {
			return ready && aEW != null;
		}

		/// <summary>
		/// Makes the device settings from the host's record and the store, and keeps the pad
		/// cursor.
		/// </summary>
		public void A(ref bj.bsa setup, FileStore fileStore, GamePadCursor padCursor) {
			store = fileStore;
			cursor = padCursor;
			aEW = new bj(board, ref setup, fileStore);
			aEW.Cursor = padCursor;
		}

		public GamePadCursor GetCursor() {
			return cursor;
		}

		/// <summary>
		/// Loads the title picture.
		/// </summary>
		public bool A() {
			string file = titleProvider != null ? titleProvider(brt.MainTitle) : null;
			if (StringUtil.A(file)) {
				return true;
			}
			if (titleTexture == null) {
				titleTexture = new ManagedTexture(board);
			}
			if (!titleTexture.HasTexture() && !titleTexture.LoadTexture(file, true, ManagedTexture.AlphaType.FileAlpha)) {
				Log.e("Could not load title <" + file + ">.");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Releases the title picture.
		/// </summary>
		public void a() {
			if (titleTexture != null) {
				titleTexture.Release();
				titleTexture = null;
			}
		}

		public ManagedTexture GetTitleTexture() {
			return titleTexture;
		}

		/// <summary>
		/// The part of the table the camera shows: width and height at the table's surface, and
		/// how far below the table's centre the view ends (fanned piles stop above it). The set
		/// does not change the size.
		/// </summary>
		public void A(bL sets, CameraRig camera, out float width, out float height, out float bottom) {
			if (camera == null) {
				width = DefaultTableSize;
				height = DefaultTableSize;
				bottom = DefaultTableSize * 0.5f;
				return;
			}
			camera.Update();
			CameraRig.CameraSetting setting = camera.C();
			float cameraHeight = camera.aEd.Z;
			if (cameraHeight <= 0f) {
				cameraHeight = DefaultTableSize;
			}
			height = 2f * cameraHeight * (float)Math.Tan(setting.FOV * Math.PI / 360.0);
			width = height * setting.Aspect;
			bottom = height * 0.5f;
		}
	}
}

/*
 * Sets up the application context and drives one GameSession through the base class's overridable
 * steps. The constructor runs a fixed startup chain: log file, startup info, languages, file
 * store, display settings, then the gamepad cursor, and each step uses what the earlier ones
 * created. The override a() creates the session. Later overrides load or unload content and
 * forward updates, input state and cursor events to it, and f() finally releases it. Because game
 * is null before a() and after f(), most overrides check it first, and d() advances an optional
 * timed publish test.
 */
using System;
using App.Pictures;
using Common;
using Tutorials;

namespace App.Options {
	public class GameBoard : GameContext {
		#region Constructor

		private const string GameName = "FreeSolitaire3D";
		private const float GameVersion = 7.81f;
		private const float UserFileVersion = 7f;

		private static readonly string TextsFolder = Platform2.AssetsFolder + "/Solitaire/Texts";

		private DisplaySettings settings;
		private GameSession game;
		private WindowInput windowInput;
		internal GamePadCursor cursor;
		/// <summary>
		/// Null means publish testing is off; InitializeGame sets it to 0 and UpdatePublishTest
		/// advances it through steps 0 to 4, with publishTestTime holding the deadline of the
		/// current step.
		/// </summary>
		internal int? publishTestStep;
		internal DateTime? publishTestTime;

		private readonly DateTime startTime = DateTime.Now;

		public GameBoard(bool startFullScreen, GameContext.bip? fullScreenSize, string windowTitle, string dataFolder, bool allowResize, GameContext.bip? windowSize, string commandLine, bool publishTesting)
			: base(startFullScreen, fullScreenSize, windowTitle, dataFolder, allowResize, windowSize, commandLine, GameContext.bic.azT) {
			InitializeGame(publishTesting);
		}

		/// <summary>
		/// The order matters: the log is opened before anything is logged, Store is created before
		/// CreateDisplaySettings and CreateCursor pass it on, and settings exists before
		/// CreateCursor uses it; base.k() runs after all of them.
		/// </summary>
		private void InitializeGame(bool publishTesting) {
			Log.A(QS, "FreeSolitaire3D.log", true);

			if (publishTesting) {
				Log.c("Doing publish testing.");
				publishTestStep = 0;
			}
			LogStartupInfo();
			// The bool result is not checked, so startup continues even when a language step
			// fails.
			LoadLanguages();

			Store = new FileStore("<file-store-key>", true);

			TouchWindow();
			CreateDisplaySettings();
			CreateCursor();

			base.k();
		}

		protected override GameContext.StartupSettings A() {
			return this.settings.aEW.D();
		}

		private void TouchWindow() {
			_ = Qf;
		}

		/// <summary>
		/// Stops at the first of the three Localizer calls that returns false and reports false;
		/// when all pass it calls Localizer.B(), logs an error if Localizer.G() is 1 or less, and
		/// still returns true.
		/// </summary>
		private bool LoadLanguages() {
			if (Tutorials.Localizer.A(TextsFolder, null, false) == false) {
				return false;
			}

			if (Tutorials.Localizer.A() == false) {
				return false;
			}
			if (Tutorials.Localizer.a() == false) {
				return false;
			}

			Tutorials.Localizer.B();
			if (Tutorials.Localizer.G() <= 1) {
				Log.e("Languages are missing");
			}
			return true;
		}

		private void CreateDisplaySettings() {
			settings = new DisplaySettings(this, GameName, GameVersion, new DisplaySettings.c(GetTitleTexture));

			DisplaySettings displaySettings = settings;
			float fileVersion = UserFileVersion;
			int fileFormat = 2;
			FileStore store = Store;
			Type extraDataType = typeof(UserOptionsManager.UserExtraData);
			// The last field is 4 when the platform is desktop or unset and 1 otherwise, cast to
			// DisplaySettings.bru.
			DisplaySettings.d startup = new DisplaySettings.d {
				BnX = DisplaySettings.brv.BnW,
				Bnx = true,
				BOb = true,
				BOa = DisplaySettings.brv.Bnw,
				BOB = true,
				BOD = true,
				BOd = (DisplaySettings.bru)(Platform2.IsDesktopOrUnset() ? 4 : 1)
			};
			displaySettings.A(fileVersion, (sbyte)fileFormat, store, null, extraDataType, null, null, null, null, ref startup);

			settings.A(new PictureSheet.FileLocator(LocatePicture));
			settings.A(true);
		}

		/// <summary>
		/// Only kind 0 maps to a texture, the same path as ContentPaths.MainTitleTexture written
		/// out as a literal; any other kind gets null.
		/// </summary>
		private static string GetTitleTexture(DisplaySettings.brt kind) {
			if (kind == 0) {
				return "Content/Solitaire/MainSolText.png";
			}
			return null;
		}

		/// <summary>
		/// Maps the single expected name MainSolTextFull.png to the title texture path; any other
		/// name is logged as unexpected and yields null.
		/// </summary>
		private static string LocatePicture(string folder, string file) {
			if (StringUtil.A(file, "MainSolTextFull.png")) {
				return "Content/Solitaire/MainSolText.png";
			}
			Log.e("Unexpected file <" + file + ">");
			return null;
		}

		private void CreateCursor() {
			// OnCursorEvent is registered here, so cursor events reach the session only after a()
			// has created it; earlier ones are logged as "No game.".
			cursor = new GamePadCursor(this, new GamePadCursor.CursorEventHandler(this.OnCursorEvent), default(GamePadCursor.Settings?), true, false);

			DisplaySettings displaySettings = settings;
			bj.bsa layout = default(bj.bsa);
			layout.BOS = bG.brm.BNm;
			layout.BOs = bG.brn.BNS;
			layout.BOT = GameVersion;
			layout.BOt = UserFileVersion;
			layout.BOU = GameConstants.LocalizedTitle();
			layout.BOx = true;
			displaySettings.A(ref layout, Store, cursor);

			settings.aEW.b();

			// The stored language name is passed to Localizer.B only when StringUtil.a accepts it.
			if (StringUtil.a(settings.aEW.aeJ.LanguageName)) {
				Tutorials.Localizer.B(settings.aEW.aeJ.LanguageName);
			}
			base.A(true);

			// Skipped while publish testing is on, because InitializeGame set publishTestStep to
			// 0.
			if (publishTestStep == null) {
				settings.aEW.A(false);
			}
		}

		#endregion Constructor
		#region Implementation

		/// <summary>
		/// CanCreateGame returns true, so the session is always created, and the result of
		/// InitializeSounds is not used, so a() returns true even when sound setup fails.
		/// </summary>
		protected override bool a() {
			if (CanCreateGame() == false) {
				return false;
			}

			this.game = new GameSession(this, this.settings, "Game", 0);
			this.windowInput = this.game.D(false);
			Log.B(this.windowInput != null, "No mwin.");

			game.U();

			InitializeSounds();

			return true;
		}

		private bool CanCreateGame() {
			return true;
		}

		private bool InitializeSounds() {
			bool result = true;

			// Runs before the null check, so SoundPlayer is initialized even when there is no
			// session.
			SoundPlayer.Initialize(this);
			if (game == null) {
				Log.e("No game.");
				return false;
			}
			if (game.u() == false) {
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Both loads run even if the first fails; the result is false when either of them returns
		/// false.
		/// </summary>
		protected override bool B() {
			bool result = true;

			if (LoadContentParts() == false) {
				result = false;
			}

			Log.B(this.game != null, "");
			if (game.LoadContent() == false) {
				result = false;
			}

			return result;
		}

		private bool LoadContentParts() {
			this.settings.A();
			this.settings.aEx.a();

			PlatformIcons.Load(this);

			cursor.AreAllCursorsReady();

			return true;
		}

		/// <summary>
		/// Unloads the session before the shared parts, the reverse of B(), which loads the shared
		/// parts first.
		/// </summary>
		protected override void b() {
			if (game != null) {
				game.UnloadContent();
			}

			UnloadContentParts();
		}

		private void UnloadContentParts() {
			this.settings.a();
			PlatformIcons.Unload();
			this.settings.aEx.B();
			cursor.ResetCursorState();
		}

		protected override bool C() {
			bool result = true;

			Log.B(game != null, "");
			if (game.X() == false) {
				result = false;
			}

			return result;
		}

		protected override void c() {
			if (game != null) {
				game.ad();
			}
		}

		protected override void e() {
			SetActive(true);
		}

		protected override void F() {
			SetActive(false);
		}

		private void SetActive(bool active) {
			if (game == null) {
				Log.e("No game.");
				return;
			}
			game.g(active);
		}

		/// <summary>
		/// Returns false when Qb is null and true without doing anything when QB is null. Otherwise
		/// the gamepad is polled only while IsActive, and the publish test advances before the
		/// session's own update.
		/// </summary>
		protected override bool d() {
			if (Qb == null) {
				return false;
			}
			if (QB == null) {
				return true;
			}

			if (IsActive) {
				cursor.PollGamePad();
			}

			UpdatePublishTest();
			if (game != null) {
				game.al();
			}

			return true;
		}

		/// <summary>
		/// Step 0 sets a deadline 7 s ahead and moves to 1. Step 1 waits for it; if Log.NE is set
		/// it shows "Errors Occurred." and sets a deadline 5 s ahead, otherwise the old deadline
		/// stays, so step 2 runs on the next call. Step 2 saves a screenshot and waits 3 s. Step 3
		/// then calls FloatCompare.A with -1 when Log.NE is set and 100 otherwise. Step 4 matches
		/// no case, so nothing more happens.
		/// </summary>
		private void UpdatePublishTest() {
			if (publishTestStep == null) {
				return;
			}
			switch (publishTestStep) {
				case 0:
					publishTestTime = DateTime.Now.AddSeconds(7);
					publishTestStep++;
					break;
				case 1:
					if (DateTime.Now > publishTestTime) {
						if (Log.NE) {
							if (game != null) {
								game.D(true)?.b("Errors Occurred.");
							}

							publishTestTime = DateTime.Now.AddSeconds(5);
						}

						publishTestStep++;
					}
					break;
				case 2:
					if (DateTime.Now > publishTestTime) {
						C("/Projects/Publish_Screenshot.png", true);

						publishTestTime = DateTime.Now.AddSeconds(3);

						publishTestStep++;
					}
					break;
				case 3:
					if (DateTime.Now > publishTestTime) {
						publishTestStep++;

						if (Log.NE) {
							FloatCompare.A(this, -1);
						} else {
							FloatCompare.A(this, 100);
						}
					}
					return;
			}
		}

		protected override void E() {
			if (Qb == null) {
				return;
			}

			if (game != null) {
				game.ah();
			}

			if (Qf != null) {
				Qf.J();
			}
		}

		/// <summary>
		/// When state.Kind is 0 the cursor moves to state.Position before the session sees the
		/// state; false is returned when QB is null or there is no session.
		/// </summary>
		protected override bool A(ref Actor.State state) {
			if (QB == null) {
				return false;
			}

			if (state.Kind == 0) {
				cursor.MoveCursor(ref state.Position);
			}

			if (game == null) {
				Log.e("No game.");
				return false;
			}

			return game.A(ref state);
		}

		private void OnCursorEvent(GamePadCursor.CursorEvent cursorEvent) {
			if (game == null) {
				Log.e("No game.");
				return;
			}
			game.A(cursorEvent);
		}

		protected override void D() {
			if (game == null) {
				return;
			}
			if (Platform2.IsMobileDetected() == false) {
				return;
			}

			game.A(this.aj(), true);
		}

		/// <summary>
		/// game is set to null after af(), so any later override sees no session; the music release
		/// and Localizer.K() run whether or not a session existed.
		/// </summary>
		protected override void f() {
			if (game != null) {
				game.af();
				game = null;
			}

			SoundPlayer.ReleaseMusicTrack();

			Tutorials.Localizer.K();
		}

		#endregion Implementation
		#region Debug

		/// <summary>
		/// The device queries sit in a try block, so an exception from them is logged under
		/// "DeviceInfo" instead of stopping startup. The app version line is left out when
		/// StringUtil.A matches it with "1.0", and " (Sim)" is appended when IsDevice is false.
		/// </summary>
		private void LogStartupInfo() {
			Log.D("Game: " + GameConstants.LocalizedTitle() + " (" + GameName + ")");
			Log.D("Version " + GameVersion.ToString() + " (UFV: " + UserFileVersion.ToString() + ")");
			Log.D("Platform: " + Platform2.GetPlatformName(false, false, false, false));
			Log.D("OS Version: " + Platform2.GetVersionString());
			try {
				if (StringUtil.A(Plugin.DeviceInfo.CrossDeviceInfo.Current.AppVersion, "1.0") == false) {
					Log.D("App Version: " + Plugin.DeviceInfo.CrossDeviceInfo.Current.AppVersion + " (" + Plugin.DeviceInfo.CrossDeviceInfo.Current.AppBuild + ")");
				}
				Log.D("Device: " + Plugin.DeviceInfo.CrossDeviceInfo.Current.Platform.ToString() + " (" + Plugin.DeviceInfo.CrossDeviceInfo.Current.Idiom.ToString() + ") Version " + Plugin.DeviceInfo.CrossDeviceInfo.Current.Version + (Plugin.DeviceInfo.CrossDeviceInfo.Current.IsDevice ? "" : " (Sim)"));
			} catch (Exception exc) {
				Log.A(exc, "DeviceInfo");
			}
			Log.c("---");
		}

		#endregion Debug
	}
}

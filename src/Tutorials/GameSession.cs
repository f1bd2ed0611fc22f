using System;
using App.Options;
using App.Pictures;
using CardsCore;
using Common;
using Core2;
using Engine;
using Microsoft.Xna.Framework;
using Solitaire.Core;

namespace Tutorials {
	/// <summary>
	/// One game session (the code's "Game"): it creates and owns the parts of the game (rules,
	/// cards, moves, player and options, sounds, tutorials, replays, scores, awards, the menus and
	/// their page registry, clock, HUDs, table layout, win animation, stars, statistics) and hands
	/// them out under the names their callers use. GameBoard drives it through the lifecycle
	/// hooks: construction, U, u, LoadContent, X, then al (update) and ah (draw) each frame,
	/// input, UnloadContent, ad and af.
	/// </summary>
	public class GameSession {
		#region Types

		/// <summary>
		/// What the session shows. Unset (0) is the reset value saved with the player's options.
		/// </summary>
		public enum GameState {
			Unset = 0,
			MainMenu = 1,
			Playing = 2,
			UserMenus = 3
		}

		#endregion Types
		#region Variables

		private const string DefaultUserName = "Player";

		private readonly GameBoard board;
		private readonly DisplaySettings settings;
		private readonly string name;
		private readonly int index;
		private GameState state = GameState.Unset;

		private readonly GenClass gen;
		private readonly Cards cards;
		private readonly CardResources cardResources;
		private readonly CameraRig cameraRig;
		private readonly bL sets;
		private readonly bO decks;
		private readonly bi resources;
		private readonly WindowInput windowInput;
		private UserProfile user;
		private UserOptionsManager optionsManager;
		private readonly SoundPlayer sound;
		private readonly GameStatistics statistics;
		private readonly MoveController moves;
		private readonly ParticleSystem particles;
		private readonly GameClock clock;
		private readonly ScoreManager scores;
		private readonly AwardsTracker awards;
		private readonly TutorialManager tutorials;
		private readonly TutorialPlanner planner;
		private readonly ReplayPlayer replay;
		private readonly BoardLayout boardLayout;
		private readonly WinAnimation winAnimation;
		private readonly ScoreHud scoreHud;
		private readonly App.Options.MainMenuScreen screens;
		private readonly GameMenu menu;
		private readonly MobileHud mobileHud;
		private readonly UnlockHandler unlockHandler;

		/// <summary>
		/// Pointer position in the 640x480 layout.
		/// </summary>
		private Vector2 pointer;
		private Vector2 lastPressPointer;
		private float lastPressTime = float.MinValue;
		private bool contentLoaded;
		private bool winScreen;

		/// <summary>
		/// Reads and writes the records of the statistics files.
		/// </summary>
		public StructFileIO Bin { get; } = new StructFileIO();

		/// <summary>
		/// Plain texture the HUD boxes and the mobile menu are drawn with.
		/// </summary>
		public ManagedTexture bU;

		/// <summary>
		/// Shade drawn under the mobile menu; not used on other platforms.
		/// </summary>
		public ManagedTexture bu;

		#endregion Variables
		#region Construction

		/// <summary>
		/// Creates the parts in the order their constructors need each other: cards, rules, card
		/// resources, camera, sets, decks, window input, player and options, then the parts that
		/// read those, the page registry, and last the parts that read the registry.
		/// </summary>
		public GameSession(GameBoard board, DisplaySettings settings, string name, int index) {
			this.board = board;
			this.settings = settings;
			this.name = name;
			this.index = index;
			Log.B(board != null, "No program.");
			Log.B(settings != null, "No settings.");

			cards = new Cards(board);
			gen = new GenClass(this);
			cardResources = new CardResources(board, cards);
			cameraRig = new CameraRig();
			sets = new bL(board);
			decks = new bO(cards);
			resources = new bi(board);
			windowInput = new WindowInput(board);

			user = CreateProfile(GetStartUserName());
			optionsManager = new UserOptionsManager(this, user);

			sound = new SoundPlayer(this);
			statistics = new GameStatistics(this);
			moves = new MoveController(this);
			particles = new ParticleSystem(board);
			clock = new GameClock(this);
			scores = new ScoreManager(this);
			awards = new AwardsTracker(this);
			tutorials = new TutorialManager(this);
			planner = new TutorialPlanner(this);
			replay = new ReplayPlayer(this);
			boardLayout = new BoardLayout(this);
			winAnimation = new WinAnimation(this);
			scoreHud = new ScoreHud(this);

			screens = new App.Options.MainMenuScreen(board, settings, this, windowInput, new bk.bsd(LoadPlayer), new bk.bse(ListPlayers));

			menu = new GameMenu(this);
			mobileHud = new MobileHud(this);
			unlockHandler = new UnlockHandler(this, windowInput);
		}

		/// <summary>
		/// Loads the player the session starts with.
		/// </summary>
		public void U() {
			LoadUser();
		}

		/// <summary>
		/// Sets up the sounds once the host has made the music track.
		/// </summary>
		public bool u() {
			awards.GetAwards().SetSoundSource(SoundPlayer.GetMusicTrack());
			awards.UpdateSoundVolume();
			return sound.LoadSounds();
		}

		#endregion Construction
		#region Lifecycle

		/// <summary>
		/// Loads the session's pictures: the HUD texture and labels, then the table through the
		/// board layout's load stages.
		/// </summary>
		public bool LoadContent() {
			bool result = true;

			if (bU == null) {
				bU = new ManagedTexture(board);
			}
			if (!bU.HasTexture() && !bU.CreateTexture(4, 4, false, Color.White)) {
				Log.e("Could not create the HUD texture.");
				result = false;
			}

			scoreHud.ReloadLabels();
			awards.GetAwards().LoadOverlays();
			F(false);
			f(true);
			mobileHud.Layout();

			contentLoaded = true;
			return result;
		}

		public void UnloadContent() {
			contentLoaded = false;
			if (bU != null) {
				bU.Release();
				bU = null;
			}
			if (bu != null) {
				bu.Release();
				bu = null;
			}
			boardLayout.ReleaseSpaces();
			sets.Release();
			tutorials.ReleaseOverlay();
			winAnimation.UnloadWinScreen();
			awards.GetAwards().UnloadOverlays();
		}

		/// <summary>
		/// Registers the pages and opens the main menu before the first frame.
		/// </summary>
		public bool X() {
			bool result = screens.Validate();
			if (!result) {
				Log.e("Could not register every page.");
			}
			SetState(GameState.MainMenu);
			windowInput.A(App.Options.MainMenuScreen.StateMain);
			sound.PlayMenuMusic();
			return result;
		}

		/// <summary>
		/// Saves the player's data after the last frame.
		/// </summary>
		public void ad() {
			SaveUser();
		}

		/// <summary>
		/// The window gained (true) or lost focus: the clock of a game in play stops while the
		/// window is in the background.
		/// </summary>
		public void g(bool active) {
			if (state != GameState.Playing) {
				return;
			}
			if (active) {
				if (!windowInput.n()) {
					clock.Resume();
				}
			} else {
				clock.Pause(true);
			}
		}

		/// <summary>
		/// One frame's update.
		/// </summary>
		public void al() {
			screens.Update();
			windowInput.Update();

			if (state == GameState.Playing) {
				// The clock starts counting once the deal has landed.
				if (clock.IsRestarting() && !moves.IsBusy()) {
					clock.EndRestart();
				}
				clock.UpdateThrottled();
				moves.ProcessAutoPlayDelay();
				tutorials.TryBegin();
				tutorials.Update();
				particles.UpdateEmission((float)board.TotalAppTime, 0);
			}
			scoreHud.UpdateMenuFade(false);
			mobileHud.Update();
			awards.GetAwards().UpdateDisplays();
		}

		/// <summary>
		/// One frame's drawing: the table and the game under the menus, the HUD, tutorial and
		/// win animation over it, then the menus and the award pop-ups.
		/// </summary>
		public void ah() {
			if (!contentLoaded) {
				return;
			}
			sets.Draw();
			// A recording playing is drawn by the player page, in its video panel.
			if (state == GameState.Playing && !replay.IsPlaying()) {
				DrawGame();
			}
			screens.Render();
			windowInput.Draw();
			awards.GetAwards().DrawDisplays();
		}

		/// <summary>
		/// One input event. The open menus take it first; in a game, keys go to the game's
		/// commands and the pointer to the cards (a double click sends a card to a foundation).
		/// </summary>
		public bool A(ref Actor.State inputState) {
			if (inputState.Kind == Actor.StateKind.Located || inputState.Kind == Actor.StateKind.Bullet) {
				pointer = board.ToLayout(ref inputState.Position);
			}
			// The game-over bar fades in when the pointer moves; a press above it does the
			// player's chosen end-of-game action.
			if (windowInput.h() == App.Options.MainMenuScreen.StateGameOver) {
				if (inputState.Kind == Actor.StateKind.Located) {
					screens.Display().StartDrag();
				} else if (inputState.Kind == Actor.StateKind.Bullet && inputState.Dashing) {
					screens.Display().ShowNextScreen();
				}
			}
			if (inputState.Kind == Actor.StateKind.Kill && inputState.Target == InputCommand.LogWindow) {
				return windowInput.OpenState(App.Options.MainMenuScreen.StateDebug, null);
			}
			if (windowInput.HandleInput(ref inputState)) {
				return true;
			}
			if (state != GameState.Playing) {
				return false;
			}
			// The tutorial's pop-ups take the pointer's presses first.
			if (inputState.Kind == Actor.StateKind.Bullet && tutorials.HandleConfirm(inputState.Count, !inputState.Dashing)) {
				return true;
			}
			switch (inputState.Kind) {
				case Actor.StateKind.Kill:
					return menu.HandleCommand(GetGameCommand(inputState.Target));
				case Actor.StateKind.Located:
					// Moving the pointer shows the MENU label.
					scoreHud.StartMenuFade(true);
					gen.PointerX = pointer.X;
					gen.PointerY = pointer.Y;
					gen.UpdateCursor(false);
					return true;
				case Actor.StateKind.Bullet:
					// The MENU label at the top right opens the in-game menu.
					if (inputState.Dashing && scoreHud.IsMenuVisible() && pointer.X >= 640f - scoreHud.GetColumnWidth() && pointer.Y < 20f) {
						menu.OpenInGameMenu();
						return true;
					}
					gen.PointerX = pointer.X;
					gen.PointerY = pointer.Y;
					// A second left press at the same place within 0.4 s is a double click.
					if (inputState.Count == 0 && inputState.Dashing) {
						bool isDouble = inputState.Time - lastPressTime < 0.4f && Vector2.Distance(pointer, lastPressPointer) < 4f;
						lastPressTime = isDouble ? float.MinValue : inputState.Time;
						lastPressPointer = pointer;
						if (isDouble) {
							gen.HandleSelect(0, true, false, 2, false, null);
							return true;
						}
					}
					gen.HandlePress(inputState.Count, inputState.Dashing, inputState.Count == 1, inputState.Count == 2, false, default(ReplayPlayer.MousePressRecord), false, false);
					return true;
			}
			return false;
		}

		/// <summary>
		/// The letter keys of the game's commands, as the keys help lists them.
		/// </summary>
		private static InputCommand GetGameCommand(InputCommand key) {
			switch ((int)key) {
				case 'A': return InputCommand.AutoPlay;
				case 'H': return InputCommand.Hint;
				case 'I': return InputCommand.GameInfo;
				case 'O': return InputCommand.GameOptions;
				case 'P': return InputCommand.Pause;
				case 'S': return InputCommand.Scores;
				case 'W': return InputCommand.SwapMouseButtons;
			}
			return key;
		}

		/// <summary>
		/// A game-pad event goes to the menus.
		/// </summary>
		public void A(GamePadCursor.CursorEvent cursorEvent) {
			if (cursorEvent == null) {
				return;
			}
			if (cursorEvent.Kind == GamePadCursor.CursorEventKind.ControllerConnected || cursorEvent.Kind == GamePadCursor.CursorEventKind.ControllerDisconnected) {
				Log.D("Controller " + cursorEvent.Kind.ToString());
				return;
			}
			GamePadCursor.RouteEvent(cursorEvent, windowInput);
		}

		/// <summary>
		/// The screen layout changed: the HUDs and the table are laid out again.
		/// </summary>
		public void A(GameContext.Layout layout, bool relayout) {
			mobileHud.Relayout();
			scoreHud.LayoutHud();
			if (relayout && user != null && user.afZ) {
				boardLayout.Rebuild(layout);
			}
		}

		/// <summary>
		/// Releases the parts that hold sounds and files before the program ends.
		/// </summary>
		public void af() {
			sound.Release(true);
			particles.Release(true);
			sets.Release();
		}

		#endregion Lifecycle
		#region Parts

		public GenClass GetGenClass() {
			return gen;
		}

		public GenClass K() => GetGenClass();
		public GenClass GetGen() => GetGenClass();
		public GenClass GetGameClass() => GetGenClass();
		public GenClass game() => GetGenClass();
		public GenClass GetGameCodes() => GetGenClass();

		public GameBoard GetBoard() {
			return board;
		}

		public GameBoard e() => GetBoard();
		public GameBoard Bz => GetBoard();

		public UserOptionsManager GetOptionsManager(bool allowNull = false) {
			Log.B(allowNull || optionsManager != null, "No options.");
			return optionsManager;
		}

		public UserOptionsManager B(bool allowNull = false) => GetOptionsManager(allowNull);
		public UserOptionsManager play() => GetOptionsManager(false);

		/// <summary>
		/// The player's options; null only before a player is loaded (allowNull).
		/// </summary>
		public UserOptionsManager.SolUserOptions GetSettings(bool allowNull = false) {
			UserOptionsManager.SolUserOptions options = optionsManager?.GetOptions();
			Log.B(allowNull || options != null, "No options.");
			return options;
		}

		public UserOptionsManager.SolUserOptions b(bool allowNull = false) => GetSettings(allowNull);
		public UserOptionsManager.SolUserOptions Settings(bool allowNull) => GetSettings(allowNull);

		/// <summary>
		/// The player; null when none is loaded (allowNull).
		/// </summary>
		public UserProfile GetApp(bool allowNull = false) {
			Log.B(allowNull || user != null, "No user.");
			return user;
		}

		public UserProfile a(bool allowNull = false) => GetApp(allowNull);
		public UserProfile profile() => GetApp(false);

		/// <summary>
		/// The decks.
		/// </summary>
		public bO GetProfile() {
			return decks;
		}

		public bO h() => GetProfile();

		public UserOptionsManager.UserFavs c() {
			return optionsManager.GetFavourites();
		}

		/// <summary>
		/// The game's data kept with the player; null before the player's options exist.
		/// </summary>
		public UserOptionsManager.UserExtraData C() {
			return optionsManager?.GetUserExtraData(false);
		}

		/// <summary>
		/// The device settings.
		/// </summary>
		public bj A(bool allowNull = false) {
			Log.B(allowNull || settings.aEW != null, "No device settings.");
			return settings.aEW;
		}

		public bj.DeviceOptions f() {
			return settings.aEW.aeJ;
		}

		public DisplaySettings F() {
			return settings;
		}

		/// <summary>
		/// The shared modules' options of the player.
		/// </summary>
		public bi.Options x() {
			return GetSettings(false).ModulesOptions;
		}

		public bi GetResourceManager() {
			return resources;
		}

		public WindowInput D(bool allowNull) {
			Log.B(allowNull || windowInput != null, "No mwin.");
			return windowInput;
		}

		public WindowInput GetDisplay(bool allowNull) => D(allowNull);

		/// <summary>
		/// The page registry.
		/// </summary>
		public App.Options.MainMenuScreen bvp(bool allowNull = false) {
			Log.B(allowNull || screens != null, "No screens.");
			return screens;
		}

		public App.Options.MainMenuScreen GetScreens(bool allowNull) => bvp(allowNull);

		/// <summary>
		/// The main menu page.
		/// </summary>
		public App.Menus.MainMenuScreen GetRenderer() {
			return screens.PageCache();
		}

		public GameMenu L() {
			return menu;
		}

		public TutorialManager M() {
			return tutorials;
		}

		public TutorialManager GetTutorialOverlay() => M();

		public TutorialPlanner m() {
			return planner;
		}

		internal AwardsTracker O() {
			return awards;
		}

		public ReplayPlayer R() {
			return replay;
		}

		public ReplayPlayer GetMatch() => R();
		public ReplayPlayer GetResources() => R();

		public ScoreManager N() {
			return scores;
		}

		public ScoreManager GetScoreKeeper() => N();

		public GameClock l() {
			return clock;
		}

		public GameClock GetTimeKeeper() => l();
		public GameClock GetTimeFormatter() => l();
		public GameClock GetTimed() => l();

		public MoveController Q() {
			return moves;
		}

		public MoveController GetMoveController() => Q();
		public MoveController GetAnimations() => Q();

		public WinAnimation q() {
			return winAnimation;
		}

		public ScoreHud P() {
			return scoreHud;
		}

		public ScoreHud GetHud() => P();

		public MobileHud r() {
			return mobileHud;
		}

		public GameStatistics n() {
			return statistics;
		}

		public SoundPlayer s() {
			return sound;
		}

		public SoundPlayer GetSound() => s();

		public BoardLayout k() {
			return boardLayout;
		}

		public Cards GetCards() {
			return cards;
		}

		public Cards g() => GetCards();

		public CardResources GetCardResources() {
			return cardResources;
		}

		public CardResources H() => GetCardResources();
		public CardResources bE => GetCardResources();
		public CardResources GetLayout() => GetCardResources();

		/// <summary>
		/// The main font.
		/// </summary>
		public FontFace GetFont() {
			return board.MainFont;
		}

		public FontFace j() => GetFont();
		public FontFace GetUserText() => GetFont();

		/// <summary>
		/// The camera; null before it exists.
		/// </summary>
		public CameraRig o() {
			return cameraRig;
		}

		/// <summary>
		/// The table sets; null before they exist.
		/// </summary>
		public bL Y() {
			return sets;
		}

		public bL GetBackdrop() => Y();

		public ParticleSystem p() {
			return particles;
		}

		/// <summary>
		/// The game-pad cursor.
		/// </summary>
		public GamePadCursor t() {
			return settings.GetCursor();
		}

		public UnlockHandler GetUnlockHandler() {
			return unlockHandler;
		}

		public ManagedTexture BlackBoxes => bU;

		/// <summary>
		/// The pointer in the 640x480 layout.
		/// </summary>
		public ref Vector2 I() {
			return ref pointer;
		}

		#endregion Parts
		#region State

		public GameState GetState() {
			return state;
		}

		public GameState v() => GetState();

		public void SetState(GameState newState) {
			if (newState == state) {
				return;
			}
			if (newState == GameState.Playing && user != null) {
				user.afx++;
			}
			state = newState;
		}

		public void A(GameState newState) => SetState(newState);

		/// <summary>
		/// True once a player and the session's pictures are loaded.
		/// </summary>
		public bool G() {
			return user != null && user.afZ && contentLoaded;
		}

		/// <summary>
		/// True when the mobile menu hides itself.
		/// </summary>
		public bool z() {
			return GetSettings(false).Misc.HideMenuMobile != 0;
		}

		/// <summary>
		/// True when sharing can be offered: the registry has its share manager.
		/// </summary>
		public bool w() {
			return screens != null && screens.effectsManager != null;
		}

		/// <summary>
		/// True when the player has unlocked the extra games.
		/// </summary>
		public bool HasExtraGames() {
			UserOptionsManager.UserExtraData extra = optionsManager?.GetUserExtraData(true);
			return extra != null && ((bool)extra.AlgerianPatienceUnlocked || (bool)extra.ExtraGameUnlocked);
		}

		/// <summary>
		/// True when the store (stubs/StoreService) answers that the unlock, the card decks pack, is paid.
		/// </summary>
		public bool aB() {
			return StoreService.Billing.IsPaid(App.Menus.cD.DecksPackItem);
		}

		/// <summary>
		/// Buys the unlock: when the store answers paid the pack is the player's; otherwise nothing
		/// is unlocked and the refusal is shown when showRefusal is set.
		/// </summary>
		public void G(bool showRefusal) {
			if (aB()) {
				C().HasDecksDLC = (BoolOneByte)true;
				return;
			}
			Log.e("The store answers not paid: the card decks pack was not bought.");
			if (showRefusal) {
				unlockHandler.ShowPurchaseError(UnlockHandler.UnlockAction.Unlock);
			}
		}

		/// <summary>
		/// Marks the win screen shown (true) or gone (false).
		/// </summary>
		public void SetWinScreen(bool? shown) {
			winScreen = shown ?? false;
		}

		/// <summary>
		/// Draws the score, time and clock over the win animation.
		/// </summary>
		public void ShowMainText(bool withTitle) {
			scoreHud.DrawHud();
			if (withTitle) {
				scoreHud.DrawTitleFade();
			}
		}

		#endregion State
		#region Actions

		/// <summary>
		/// Brings the camera and the cards' view up to date. With refresh the table is laid out
		/// again too.
		/// </summary>
		public void F(bool refresh) {
			cameraRig.Update();
			CameraRig.CameraSetting setting = cameraRig.C();
			cards.View = Matrix.CreateLookAt(cameraRig.aEd, cameraRig.aEE, Vector3.UnitY);
			float aspect = board.GraphicsDevice != null ? board.GraphicsDevice.Viewport.AspectRatio : setting.Aspect;
			cards.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(MathHelper.Clamp(setting.FOV, 1f, 170f)), aspect, 1f, 2000f);
			if (refresh && user != null && user.afZ) {
				boardLayout.ArrangeBoard(0f, 0f, GameContext.Layout.Unset);
			}
		}

		/// <summary>
		/// Lays the table out for the current game and loads what is waiting; with reload every
		/// load stage runs again.
		/// </summary>
		public void f(bool reload) {
			if (user == null || !user.afZ) {
				return;
			}
			boardLayout.Rebuild(GameContext.Layout.Unset);
			if (reload) {
				cardResources.A(false, 0, true);
			}
			cardResources.A(-1);
		}

		public void RefreshBoard(bool reload) => f(reload);

		/// <summary>
		/// Applies the player's light options to the table.
		/// </summary>
		public void e(bool refresh) {
			LightPresets.Options lights = GetSettings(true)?.LightOptions;
			if (lights == null) {
				return;
			}
			sets.SetLight(lights.MainColour);
			if (refresh) {
				F(false);
			}
		}

		/// <summary>
		/// Draws the table and the game into an area of the layout (the camera panels' preview).
		/// </summary>
		public void A(in Dimension area, bool withTable) {
			Microsoft.Xna.Framework.Graphics.Viewport target = ContentLoader.ToViewport(area);
			board.Graphics.SetViewport(ref target);
			if (withTable) {
				sets.Draw();
			}
			DrawGame();
			board.Graphics.RestoreViewport();
		}

		/// <summary>
		/// Loads a deck the player picked and lays the table out with it.
		/// </summary>
		public void A(string deckName, Cards.DeckSource source) {
			if (StringUtil.A(deckName)) {
				Log.e("No deck name.");
				return;
			}
			decks.aGU.CurDeckNameDesktop = deckName;
			cardResources.A(false, 1, true);
			cardResources.A(-1);
		}

		/// <summary>
		/// Saves the player's data; with flushStats the day statistics are written out too.
		/// </summary>
		public void A(bool flushStats, bool unused) {
			SaveUser();
			if (flushStats) {
				statistics.FlushStats();
			}
		}

		/// <summary>
		/// Back: the menus go back one state.
		/// </summary>
		public void aD() {
			windowInput.A();
		}

		/// <summary>
		/// Leaves the menus for the game: every open window closes.
		/// </summary>
		public void ag() {
			if (windowInput.n()) {
				windowInput.N();
			}
		}

		/// <summary>
		/// Saves the player before another one is chosen.
		/// </summary>
		public void ae() {
			SaveUser();
		}

		/// <summary>
		/// Lets go of the player before another one is chosen.
		/// </summary>
		public void ac() {
			if (user != null) {
				user.afZ = false;
			}
		}

		/// <summary>
		/// Editor only: notes the game being started.
		/// </summary>
		public void y() {
			Log.D("Editor: game " + gen.CurrentGame + " started.");
		}

		/// <summary>
		/// Editor only: notes the return to the menu.
		/// </summary>
		public void Z() {
			Log.D("Editor: back to the menu from game " + gen.CurrentGame + ".");
		}

		#endregion Actions
		#region Players

		/// <summary>
		/// Name of the player to start with: the last one when the device settings say so.
		/// </summary>
		private string GetStartUserName() {
			bj.DeviceOptions device = settings.aEW?.aeJ;
			if (device != null && device.AlwaysLoadLastUser && StringUtil.a(device.LastUserName)) {
				return device.LastUserName;
			}
			return DefaultUserName;
		}

		/// <summary>
		/// The player of that name from the player's file (converted first from an old user file
		/// when only that one is there), or a new player.
		/// </summary>
		private UserProfile CreateProfile(string userName) {
			string folder = GameContext.A(GameContext.FolderKind.azW, UserProfile.UsersFolder);
			string path = folder + "/" + userName + UserFileManager.UserFileExtension;
			string oldPath = folder + "/" + userName + UserFileConverter.LegacyExtension;
			if (!FileStorage.FileExists(path) && FileStorage.FileExists(oldPath)) {
				UserFileConverter.Convert(board, resources, new UserFileManager(folder, userName), board.akU, oldPath, path);
			}
			if (FileStorage.FileExists(path)) {
				bool ok;
				UserProfile loaded = FileStorage.ReadJson<UserProfile>(path, out ok);
				if (ok && loaded != null && StringUtil.A(loaded.A(true), userName)) {
					loaded.Attach(board, resources, settings.GetExtraDataType());
					return loaded;
				}
				Log.e("Could not read the user file <" + path + ">.");
			}
			UserProfile created = new UserProfile(board, resources, null, userName, null, null, 0u, new UserOptionsManager.UserExtraData());
			created.afX = settings.aEx.GetLocalCountryCode();
			return created;
		}

		/// <summary>
		/// Loads the player's options, favourites and awards and remembers the player.
		/// </summary>
		private bool LoadUser() {
			if (user == null) {
				return false;
			}
			bool ok = optionsManager.LoadAll(false, false);
			user.afZ = true;
			gen.BK();
			awards.LoadStatistics();
			if (settings.aEW != null) {
				settings.aEW.aeJ.LastUserName = user.A(true);
				settings.aEW.A(true);
			}
			user.afV.SaveUser(user, false, false);
			return ok;
		}

		/// <summary>
		/// Saves the player's options, favourites, awards and profile.
		/// </summary>
		private bool SaveUser() {
			if (user == null || !user.afZ) {
				return false;
			}
			bool ok = optionsManager.SaveAll();
			if (!awards.SaveAndWait()) {
				ok = false;
			}
			if (!user.afV.SaveUser(user, false, false)) {
				ok = false;
			}
			if (settings.aEW != null && !settings.aEW.A(true)) {
				ok = false;
			}
			return ok;
		}

		/// <summary>
		/// A player was picked (or made, with a country) in the player menus: the current player
		/// is saved and let go, the picked one is loaded, and the main menu shows.
		/// </summary>
		private bool LoadPlayer(string playerName, string countryCode) {
			if (StringUtil.A(playerName)) {
				Log.e("No player name.");
				return false;
			}
			SaveUser();
			ac();
			// The game in memory is the last player's: the picked player's own saves are read again.
			gen.ResetGame();
			user = CreateProfile(playerName);
			if (StringUtil.a(countryCode)) {
				user.afX = countryCode;
			}
			optionsManager = new UserOptionsManager(this, user);
			// A new player has no files yet: its options start from the defaults.
			LoadUser();
			f(true);
			SetState(GameState.MainMenu);
			return true;
		}

		/// <summary>
		/// Names of the players with a file on this computer, in name order.
		/// </summary>
		private string[] ListPlayers() {
			string folder = GameContext.A(GameContext.FolderKind.azW, UserProfile.UsersFolder);
			try {
				if (!System.IO.Directory.Exists(folder)) {
					return new string[0];
				}
				string[] files = System.IO.Directory.GetFiles(folder, "*" + UserFileManager.UserFileExtension);
				string[] names = new string[files.Length];
				for (int i = 0; i < files.Length; i++) {
					names[i] = System.IO.Path.GetFileNameWithoutExtension(files[i]);
				}
				Array.Sort(names, StringComparer.OrdinalIgnoreCase);
				return names;
			} catch (Exception ex) {
				Log.A(ex, folder);
				return new string[0];
			}
		}

		#endregion Players
		#region Drawing

		/// <summary>
		/// The game in play: the win animation, or the piles and the cards in flight
		/// (with the replay pointer); then the stars, the tutorial and the HUDs over it.
		/// </summary>
		private void DrawGame() {
			if (winAnimation.CanAnimateCards()) {
				winAnimation.Draw();
			} else {
				cards.BeginRender();
				gen.DrawPiles();
				moves.FinishAutoPlay();
				cards.EndRender();
			}
			// The stars and the hint arrows are placed on the table, through the cards' camera.
			cards.BeginRender();
			particles.Render();
			tutorials.Draw();
			cards.EndRender();
			if (!winScreen) {
				scoreHud.DrawHud();
			}
			mobileHud.Draw();
		}

		#endregion Drawing
	}
}

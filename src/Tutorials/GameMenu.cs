/*
 * Turns menu input commands into actions on a GameSession and holds those actions: starting a
 * game, undo and redo, returning to the main menu, choosing game types and layouts, and opening
 * screens. The session and its windowInput, fetched once in the constructor, are shared by every
 * method. Most Show methods call bvp(false).f().A(false) and Pause(true) on game.l(). They then
 * open the screen through ShowScreen when windowInput.n() is false, or pass it to
 * windowInput.A(screen, null) when it is true.
 */
using static CardsCore.Cards;
using Common;
using App.Options;
using App.Pictures;

namespace Tutorials {

	public class GameMenu {
		#region Consts

		/// <summary>
		/// HandleCommand acts on Help only in its last branch, reached when Bz.aD() and Bz.aB() are
		/// both false.
		/// </summary>
		public const InputCommand MenuKey = InputCommand.Help;

		#endregion Consts

		#region Variables

		private GameSession game;
		private WindowInput windowInput;
		#endregion Variables

		#region Construction

		public GameMenu(GameSession session) {
			game = session;
			Log.B(game != null, "No game.");
			windowInput = game.D(false);
			Log.B(windowInput != null, "No mwin.");
		}

		#endregion Construction

		#region Public Methods

		#region Intercepting Button Presses

		public void ShowScreen(CacheKey screen) {
			if (windowInput.n()) {
				windowInput.N();
			}
			windowInput.A(screen);
		}

		/// <summary>
		/// Returns true only for commands it acted on, and the checks run in a fixed order. While
		/// game.R().IsPlaying() is true only Back is handled, with ExitNotTutorial; this holds on
		/// mobile too because the mobile check comes later. When windowInput.n() is true and
		/// q().bvn() is false, af() is called and the command still counts as unhandled. The
		/// remaining commands are split three ways by Bz.aD() and Bz.aB().
		/// </summary>
		public bool HandleCommand(InputCommand command) {
			if (game.R().IsPlaying()) {
				if (command == InputCommand.Back) {
					ReturnToMenu(GameEventKind.ExitNotTutorial);
					return true;
				}
				return false;
			}

			if (Platform2.IsMobileDetected()) {
				return false;
			}

			if (windowInput.n() && game.q().bvn() == false) {
				windowInput.af();
				return false;
			}

			if (game.M().I() == false) {
				return false;
			}

			if (game.Bz.aD() && game.Bz.aB() == false) {
				if (command == InputCommand.NewGame) {
					NewGame();
					return true;
				}
				if (command == InputCommand.Undo) {
					Undo();
					return true;
				}
				if (command == InputCommand.Redo) {
					Redo();
					return true;
				}
				if (command == InputCommand.Digit0) {
					// Digits map straight to layout indices, so Digit3 selects layout 3; the
					// special index 99 of SelectLayout cannot be reached from a key.
					SelectLayout((short)0);
					return true;
				}
				if (command == InputCommand.Digit1) {
					SelectLayout((short)1);
					return true;
				}
				if (command == InputCommand.Digit2) {
					SelectLayout((short)2);
					return true;
				}
				if (command == InputCommand.Digit3) {
					SelectLayout((short)3);
					return true;
				}
				if (command == InputCommand.Digit4) {
					SelectLayout((short)4);
					return true;
				}
				if (command == InputCommand.Digit5) {
					SelectLayout((short)5);
					return true;
				}
				if (command == InputCommand.Digit6) {
					SelectLayout((short)6);
					return true;
				}
				if (command == InputCommand.Digit7) {
					SelectLayout((short)7);
					return true;
				}
				if (command == InputCommand.Digit8) {
					SelectLayout((short)8);
					return true;
				}
				if (command == InputCommand.Digit9) {
					SelectLayout((short)9);
					return true;
				}
			} else if (game.Bz.aB()) {
				if (command == InputCommand.DeckOptions) {
					ShowDeckOptions();
					return true;
				}
				if (command == InputCommand.LayoutOptions) {
					ShowLayoutOptions();
					return true;
				}
			} else {
				if (command == InputCommand.Help) {
					ShowHelp();
					return true;
				}

				if (command == InputCommand.Digit0) {
					// In this branch the same digits pick game types 0 to 9; index 10, special in
					// SelectGameType, cannot be reached from a key.
					SelectGameType((short)0);
					return true;
				}
				if (command == InputCommand.Digit1) {
					SelectGameType((short)1);
					return true;
				}
				if (command == InputCommand.Digit2) {
					SelectGameType((short)2);
					return true;
				}
				if (command == InputCommand.Digit3) {
					SelectGameType((short)3);
					return true;
				}
				if (command == InputCommand.Digit4) {
					SelectGameType((short)4);
					return true;
				}
				if (command == InputCommand.Digit5) {
					SelectGameType((short)5);
					return true;
				}
				if (command == InputCommand.Digit6) {
					SelectGameType((short)6);
					return true;
				}
				if (command == InputCommand.Digit7) {
					SelectGameType((short)7);
					return true;
				}
				if (command == InputCommand.Digit8) {
					SelectGameType((short)8);
					return true;
				}
				if (command == InputCommand.Digit9) {
					SelectGameType((short)9);
					return true;
				}
				if (command == InputCommand.GameOptions) {
					ShowGameOptions();
					return true;
				}
				if (command == InputCommand.Pause) {
					ShowPause();
					return true;
				}
				if (command == InputCommand.GameInfo) {
					ShowGameInfo();
					return true;
				}
				if (command == InputCommand.Scores) {
					ShowScores();
					return true;
				}
				if (command == InputCommand.SwapMouseButtons) {
					ToggleMouseButtons();
					return true;
				}
				// AutoPlay and Hint go straight to game.K() with no checks of their own.
				if (command == InputCommand.AutoPlay) {
					game.K().bQ();
					return true;
				}
				if (command == InputCommand.Hint) {
					game.K().bq();
					return true;
				}
				// Outside a replay, Back uses SettingChanged, which keeps saveResult true in
				// ReturnToMenu; during a replay it uses ExitNotTutorial, which never reaches the
				// K().Bz() call.
				if (command == InputCommand.Back) {
					ReturnToMenu(GameEventKind.SettingChanged);
					return true;
				}
			}
			return false;
		}

		#endregion Intercepting Button Presses

		#region Solitaire Code

		/// <summary>
		/// On desktop, if windowInput.n() was true on entry, A(-1) is called before the reset and
		/// P().E() after it. Without a seed, game.B(false).E() runs first; with one, the seed goes
		/// to K().a and GameStartedWithSeed is set once the state is Playing.
		/// </summary>
		public void NewGame(uint? seed = null) {
			bool wasMenuOpen = false;
			if (Platform2.IsDesktopOrUnset()) {
				if (windowInput.n()) {
					windowInput.A((sbyte)-1);
					wasMenuOpen = true;
				}
			}
			if (seed == null) {
				game.B(false).E();
			}
			game.n().A(false, true, 0);
			game.q().E(0);
			game.bvp(false).f().A(true);
			game.M().C();
			game.K().a(true, seed);
			game.A(GameSession.GameState.Playing);
			game.l().Start();
			game.N().a();
			game.M().c();
			if (seed != null) {
				game.K().FB.aKb.GameStartedWithSeed = true;
			}
			game.Q().J();
			if (Platform2.IsDesktopOrUnset()) {
				if (wasMenuOpen == true) {
					game.P().E();
				}
			}
		}

		/// <summary>
		/// Nothing happens while K().FB.aKB or K().Br() is true. The popup state is shown instead
		/// of calling K().bG() only when K().A reports false with isSingleUndo set, the undo level
		/// is 1, ShowUndoPopup is on, windowInput.n() is false and the game is Playing. In every
		/// other case bG() runs, including when K().A returned true.
		/// </summary>
		public void Undo() {
			if (game.K().FB.aKB) {
				return;
			}
			if (game.K().Br()) {
				return;
			}
			bool isSingleUndo;
			if (game.K().A(out isSingleUndo) == false) {
				if (isSingleUndo && game.b(false).Misc.UndoLevel == 1 &&
					game.b(false).Misc.ShowUndoPopup &&
					windowInput.n() == false &&
					game.v() == GameSession.GameState.Playing) {
					game.bvp(false).J().BVR = true;
					windowInput.A(MainMenuScreen.StatePopup);
					return;
				}
			}

			game.K().bG();
		}

		/// <summary>
		/// Same guards as Undo, with no popup path.
		/// </summary>
		public void Redo() {
			if (game.K().FB.aKB) {
				return;
			}
			if (game.K().Br()) {
				return;
			}
			game.K().bg();
		}

		public void ExitApp() {
			FloatCompare.A((GameContext)game.e(), 0);
		}

		public enum GameEventKind {
			/// <summary> No back. </summary>
			None,
			/// <summary> Normal win. </summary>
			NormalWin,
			/// <summary> Xna exit. </summary>
			Exit,
			/// <summary> Lost. </summary>
			Lost,
			/// <summary> Force after saving layout. </summary>
			AfterLayoutSave,
			/// <summary> Xna exit tutorial. </summary>
			ExitTutorial,
			/// <summary> Xna exit not tutorial. </summary>
			ExitNotTutorial,
			/// <summary> Restart after changing a setting (not layout). </summary>
			SettingChanged,
			/// <summary> Force after close of new game window. </summary>
			AfterNewGameWindow,
			/// <summary> Tutorial win. </summary>
			TutorialWin,
			/// <summary> Normal win ack not saving stats. </summary>
			WinNoStats,
			/// <summary> Tutorial win back by close, or exit solitaire. </summary>
			TutorialClose,
			/// <summary> No back guide. </summary>
			NoBackGuide,
			// Names the callers use.
			akk = NormalWin,
			/// <summary>
			/// These aliases share the values of the members they name, so ReturnToMenu treats akl
			/// exactly like Lost and akk like NormalWin.
			/// </summary>
			akl = Lost,
			akL = AfterLayoutSave,
			akM = ExitTutorial,
			akN = SettingChanged,
			akp = Exit
		}
		/// <summary>
		/// TutorialWin and AfterLayoutSave are refused with false when K().bo() is false, before
		/// anything changes; every other path returns true.
		/// </summary>
		public bool ReturnToMenu(GameEventKind kind) {
			if (kind == GameEventKind.TutorialWin || kind == GameEventKind.AfterLayoutSave) {
				if (game.K().bo() == false) {
					Log.C("Not returning to menu as not a normal game.");
					return false;
				}
			}

			bool saveResult;
			// saveResult decides whether K().Bz() runs later. It starts true only for the first
			// six kinds and is cleared when K().bo() is false or a playback origin is set.
			// Example: NormalWin during a replay started from the menu starts true but is cleared
			// by the origin. Bz() is then skipped, the replay is torn down and the videos screen
			// opens after the main screen.
			switch (kind) {
				case GameEventKind.NormalWin:
				case GameEventKind.Lost:
				case GameEventKind.AfterLayoutSave:
				case GameEventKind.SettingChanged:
				case GameEventKind.AfterNewGameWindow:
				case GameEventKind.TutorialWin:
					saveResult = true;
					break;
				case GameEventKind.Exit:
				case GameEventKind.ExitTutorial:
				case GameEventKind.ExitNotTutorial:
				case GameEventKind.WinNoStats:
				case GameEventKind.TutorialClose:
				case GameEventKind.NoBackGuide:
					saveResult = false;
					break;
				case GameEventKind.None:
				default:
					Log.e("Unknown return type " + kind.ToString() + ".");
					saveResult = false;
					break;
			}

			if (saveResult && game.K().bo() == false) {
				saveResult = false;
			}

			if (((GameContext)game.e()).K() == false) {
				((GameContext)game.e()).J();
			}
			if (Platform2.IsEditor()) {
				game.Z();
			}
			// On StateFinish only bvp(false).k().G() runs and the method returns true, skipping
			// the whole reset below.
			if (windowInput.n()) {
				if (windowInput.h() == MainMenuScreen.StateFinish) {
					game.bvp(false).k().G();
					return true;
				}
				if (windowInput.h().IsSet()) {
					windowInput.A((sbyte)-1);
				} else {
					windowInput.N();
				}
			}

			// Read before Exit2 and used afterwards, both to cancel saving and to decide on
			// TearDown and the videos screen.
			ReplayPlayer.PlaybackOrigin origin = game.R().GetPlaybackOrigin(false);
			if (origin != 0) {
				saveResult = false;
			}

			game.R().Exit2(false);

			if (Platform2.IsMobileDetected()) {
				game.bvp(false).H().A(true, null, false);
			}

			game.M().C();
			game.l().Refresh(true);
			// Bz() depends on saveResult, while By() and BB() run for every kind that gets this
			// far.
			if (saveResult) {
				game.K().Bz();
			}
			game.K().By();
			game.K().BB();
			game.q().E(0);
			game.l().Disable();
			game.A(GameSession.GameState.MainMenu);
			if (origin != 0) {
				game.R().TearDown();
			}
			windowInput.A(MainMenuScreen.StateMain);
			game.f(false);

			if (origin == ReplayPlayer.PlaybackOrigin.FromMenu) {
				windowInput.A(MainMenuScreen.StateVideos, null);
			}
			return true;

		}

		/// <summary>
		/// Short-named forwarders to ReturnToMenu and NewGame.
		/// </summary>
		public bool A(GameEventKind kind) => ReturnToMenu(kind);

		public void A(uint? seed) => NewGame(seed);

		/// <summary>
		/// On mobile the menu goes through game.P(); elsewhere it is refused with a logged error
		/// when windowInput.n() is already true.
		/// </summary>
		public void OpenInGameMenu() {
			if (Platform2.IsMobileDetected()) {
				game.P().a(true);
			} else {
				if (windowInput.n()) {
					Log.e("Mwin already on");
					return;
				}
				ShowScreen(MainMenuScreen.StateInGame);
			}
		}

		/// <summary>
		/// Does nothing on mobile or for negative indices. Index 10 pauses and opens the bK.aek
		/// screen without setting the current type, and any other non-negative index is stored in
		/// o().aEe.Current. F(false) runs in both cases, even when o() is null.
		/// </summary>
		public void SelectGameType(short index) {
			if (Platform2.IsMobileDetected()) {
				return;
			}
			if (index == 10) {
				game.bvp(false).f().A(false);
				game.l().Pause(true);
				ShowScreen(bK.aek);
				if (game.o() != null) {
					game.o().a(-1);
				}
				game.F(false);
			} else if (index >= 0) {
				if (game.o() != null) {
					game.o().aEe.Current = index;
					game.o().a(-1);
				}
				game.F(false);
			}
		}

		/// <summary>
		/// Index 99 opens the layout list instead. For other indices the wait message is shown
		/// before the range check, so it appears even when nothing is applied. Mobile bounds the
		/// index by Y().aFq.Count and applies it with Y().A, while desktop bounds it by Y().aFQ and
		/// uses Y().a. For example, index 9 with aFQ of 5 changes nothing.
		/// </summary>
		public void SelectLayout(short index) {
			game.bvp(false).f().A(false);
			if (index == 99) {
				game.l().Pause(true);
				ShowLayoutList();
				return;
			}

			if (game.Y() == null) {
				return;
			}

			game.e().A("Please wait...", TextPanel.PanelAnchor.Centre, 1.0f);

			if (Platform2.IsMobileDetected()) {
				if (game.Y().aFq != null) {
					if (index >= 0 && index < game.Y().aFq.Count) {
						game.Y().A(index);
						game.bvp(false).N().c(false).j();
					}
				}
			} else if (Platform2.IsDesktopOrUnset()) {
				if (index >= 0 && index < game.Y().aFQ) {
					game.Y().a(index);
					game.bvp(false).N().c(false).j();
				}
			}
		}

		/// <summary>
		/// On desktop the screen is refused while q().bvn() is true; ShowScores below follows the
		/// same rule.
		/// </summary>
		public void ShowHelp() {
			if (Platform2.IsDesktopOrUnset()) {
				if (game.q().bvn()) {
					return;
				}
			}
			game.bvp(false).f().A(false);
			game.l().Pause(true);
			if (!windowInput.n()) {
				ShowScreen(MainMenuScreen.StateHelp);
			} else {
				windowInput.A(MainMenuScreen.StateHelp, null);
			}
		}

		public void ShowScores() {
			if (Platform2.IsDesktopOrUnset()) {
				if (game.q().bvn()) {
					return;
				}
			}
			game.bvp(false).f().A(false);
			game.l().Pause(true);
			if (!windowInput.n()) {
				ShowScreen(MainMenuScreen.StateScores);
			} else {
				windowInput.A(MainMenuScreen.StateScores, null);
			}
		}

		public void ShowExtras() {
			game.bvp(false).f().A(false);
			game.l().Pause(true);
			if (!windowInput.n()) {
				ShowScreen(bK.aeO);
			} else {
				windowInput.A(bK.aeO, null);
			}
		}

		/// <summary>
		/// When windowInput.n() is already true, only mobile does anything more, by calling
		/// H().J().
		/// </summary>
		public void ShowPause() {
			game.bvp(false).f().A(false);
			game.l().Pause(true);
			if (!windowInput.n()) {
				ShowScreen(MainMenuScreen.StatePause);
			} else {
				if (Platform2.IsMobileDetected()) {
					game.bvp(false).H().J();
				}
			}
		}

		/// <summary>
		/// The screen opens only when the deck named by CurDeckNameDesktop exists and is not built
		/// in, windowInput.n() and af() are false and the game is Playing; disabling and pausing
		/// happen only after all these checks pass.
		/// </summary>
		public void ShowDeckOptions() {
			DeckInfo deck = game.g().b(game.h().aGU.CurDeckNameDesktop);
			if (deck == null) {
				return;
			}

			if (deck.IsBuiltIn()) {
				return;
			}

			if (windowInput.n() || windowInput.af() || game.v() != GameSession.GameState.Playing) {
				return;
			}
			game.bvp(false).f().A(false);
			game.l().Pause(true);
			ShowScreen(bn.aGi);
		}

		/// <summary>
		/// Here disabling and pausing happen before the checks. The current desktop layout set must
		/// lie from 9 up to, but not including, Y().aFQ; with aFQ of 12, sets 9, 10 and 11 qualify.
		/// </summary>
		public void ShowLayoutOptions() {
			game.bvp(false).f().A(false);
			game.l().Pause(true);
			if (Platform2.IsMobileDetected()) {
				return;
			}
			if (windowInput.n() || windowInput.af() || game.v() != GameSession.GameState.Playing) {
				return;
			}
			if (game.Y() == null) {
				return;
			}
			if (game.Y().aFR.CurSetDesktop < 9) {
				return;
			}
			if (game.Y().aFR.CurSetDesktop >= game.Y().aFQ) {
				return;
			}
			ShowScreen(bK.aem);
		}

		/// <summary>
		/// When windowInput.n() is false, C(true) is called before the message and N() after it;
		/// when it is already true, both calls are left out.
		/// </summary>
		public void ShowGameInfo() {
			if (game.q().bvn()) {
				return;
			}
			if (windowInput.af() || game.v() != GameSession.GameState.Playing) {
				return;
			}

			string message;
			game.bvp(false).F().A(out message);

			bool wasMenuOpen = false;
			if (windowInput.n()) {
				wasMenuOpen = true;
			} else {
				windowInput.C(true);
			}

			windowInput.A((string)null, message, 1.0, false);

			if (wasMenuOpen == false) {
				windowInput.N();
			}
		}

		public void ToggleMouseButtons() {
			if (game.q().bvn()) {
				return;
			}
			if (windowInput.n() || windowInput.af() || game.v() != GameSession.GameState.Playing) {
				return;
			}
			// The flag is flipped first, and the message is chosen from its new value.
			game.b(false).Misc.SwapMouseButtons = !game.b(false).Misc.SwapMouseButtons;
			windowInput.C(true);
			if (game.b(false).Misc.SwapMouseButtons) {
				windowInput.A((LocalizedText)null, Localizer.D("Game_MouseButtonsSwapped"), 1.0, false);
			} else {
				windowInput.A((LocalizedText)null, Localizer.D("Game_MouseButtonsNormal"), 1.0, false);
			}
			windowInput.N();
		}

		/// <summary>
		/// Refused on mobile, and the screen opens only when windowInput.n() is false; with no
		/// switch path, a call while it is true only disables and pauses.
		/// </summary>
		public void ShowGameSelect() {
			if (Platform2.IsMobileDetected()) {
				return;
			}
			game.bvp(false).f().A(false);
			game.l().Pause(true);
			if (!windowInput.n()) {
				ShowScreen(bK.ael);
			}
		}

		public void ShowCardOptions() {
			game.bvp(false).f().A(false);
			game.l().Pause(true);
			if (!windowInput.n()) {
				ShowScreen(bn.aGI);
			} else {
				windowInput.A(bn.aGI, null);
			}
		}

		/// <summary>
		/// The q().bvn() check applies only on mobile here, the opposite of ShowHelp and
		/// ShowScores.
		/// </summary>
		public void ShowGameOptions() {
			if (Platform2.IsMobileDetected()) {
				if (game.q().bvn()) {
					return;
				}
			}
			game.bvp(false).f().A(false);
			game.l().Pause(true);
			if (!windowInput.n()) {
				ShowScreen(bK.aeK);
			} else {
				windowInput.A(bK.aeK, null);
			}
		}

		/// <summary>
		/// Like ShowGameSelect, this opens only when windowInput.n() is false, and ShowGameSettings
		/// below behaves the same.
		/// </summary>
		public void ShowLayoutList() {
			game.bvp(false).f().A(false);
			game.l().Pause(true);
			if (!windowInput.n()) {
				ShowScreen(bK.aeM);
			}
		}

		public void ShowGameSettings() {
			game.bvp(false).f().A(false);
			game.l().Pause(true);
			if (!windowInput.n()) {
				ShowScreen(bK.aeN);
			}
		}

		#endregion Solitaire Code
		#endregion Methods
	}
}

/*
 * Builds and owns the menu-side pages and managers for one game session, and hands them out
 * through accessors. The constructor wraps the session in a GameAccessor whose methods become the
 * callbacks given to the option, deck and effect managers. It then creates the pages and registers
 * three option tabs. Validate pairs pages with state keys and runs each manager's check. Update
 * and Render drive the managers and the pages that match base.f(), so construction must come
 * before any of them.
 */
using System.Collections.Generic;

using Tutorials;

namespace App.Options {
    // Class for the Game program.
    public class MainMenuScreen : Pictures.Context {
        /// <summary>
        /// Both are set once in the constructor and never reassigned; session also feeds the input
        /// manager and the mouse-controls message.
        /// </summary>
        private GameBoard board;
        private GameSession session;
        /// <summary>
        /// Page fields are public and filled only by the constructor; until it has run they are
        /// null, which is what the accessors below test for.
        /// </summary>
        public Menus.MainMenuScreen pageCache;
        public Menus.HelpScreen helpScreen;
        public Menus.cL statsPage;
        public Menus.cj scoresPage;
        public Menus.cY awardsPage;
        public Menus.ca aboutPage;
        public Menus.GameplayScreen gameplayScreen;
        public Menus.GameOverScreen gameOverScreen;
        public Menus.SettingsScreen settingsScreen;
        public Menus.cH inGamePage;
        public Menus.cl videosPage;
        public Menus.ci playerPage;
        public Menus.cI pausePage;
        public Menus.cJ popupPage;
        public Menus.cC displayOptionsPage;
        public Menus.cK soundOptionsPage;
        public Menus.cD dlcOverviewPage;
        public Menus.cc dlcCatalogPage;
        public Menus.ce finishPage;
        public Menus.ck extraPage;
        public Menus.cd friendsPage;
        public Menus.cE friendsListPage;
        public Menus.cw adsPage;
        /// <summary>
        /// Managers are built after the pages in a fixed order, because later ones take earlier
        /// ones as arguments: deckManager takes optionsManager and effectsManager takes
        /// inputManager.
        /// </summary>
        public bk scoreManager;
        public bK optionsManager;
        public bn deckManager;
        public bp effectsManager;
        public bQ inputManager;
        /// <summary>
        /// Created first in the constructor and returned by NullStateAccessor without any null
        /// test.
        /// </summary>
        private NullStateHandler nullStateHandler;

        // Page accessors.
        public Menus.MainMenuScreen PageCache() {
            // Each accessor passes its null test to Common.Log.B and then returns the field as is.
            // The field returned is the one to rely on: Scores hands out statsPage and Statistics
            // hands out scoresPage.
            Common.Log.B(pageCache != null, "");
            return pageCache;
        }
        public Menus.cL Scores() {
            Common.Log.B(statsPage != null, "");
            return statsPage;
        }
        public Menus.cj Statistics() {
            Common.Log.B(scoresPage != null, "");
            return scoresPage;
        }
        public Menus.cY Deck() {
            Common.Log.B(awardsPage != null, "");
            return awardsPage;
        }
        public Menus.HelpScreen Options() {
            Common.Log.B(helpScreen != null, "");
            return helpScreen;
        }
        public Menus.ca Achievements() {
            Common.Log.B(aboutPage != null, "");
            return aboutPage;
        }
        public Menus.GameplayScreen Help() {
            Common.Log.B(gameplayScreen != null, "");
            return gameplayScreen;
        }
        public Menus.GameOverScreen Display() {
            Common.Log.B(gameOverScreen != null, "");
            return gameOverScreen;
        }
        public Menus.cC Sounds() {
            Common.Log.B(displayOptionsPage != null, "");
            return displayOptionsPage;
        }
        public Menus.SettingsScreen Ghost() {
            Common.Log.B(settingsScreen != null, "");
            return settingsScreen;
        }
        public Menus.cH Credits() {
            Common.Log.B(inGamePage != null, "");
            return inGamePage;
        }
        public Menus.cl Popup() {
            Common.Log.B(videosPage != null, "");
            return videosPage;
        }
        public Menus.ci Video() {
            Common.Log.B(playerPage != null, "");
            return playerPage;
        }
        public Menus.cI Pause() {
            Common.Log.B(pausePage != null, "");
            return pausePage;
        }
        public Menus.cJ Debug() {
            Common.Log.B(popupPage != null, "");
            return popupPage;
        }
        public Menus.cD DlcOverview() {
            Common.Log.B(dlcOverviewPage != null, "");
            return dlcOverviewPage;
        }
        public Menus.cc DlcCatalog() {
            Common.Log.B(dlcCatalogPage != null, "");
            return dlcCatalogPage;
        }
        public Menus.ce FinishScreen() {
            Common.Log.B(finishPage != null, "");
            return finishPage;
        }
        public Menus.cd Players() {
            Common.Log.B(friendsPage != null, "");
            return friendsPage;
        }
        public Menus.cw Friends() {
            Common.Log.B(adsPage != null, "");
            return adsPage;
        }
        public Menus.ck GameOver() {
            Common.Log.B(extraPage != null, "");
            return extraPage;
        }
        public bk Menu() {
            Common.Log.B(scoreManager != null, "");
            return scoreManager;
        }
        public bK Settings() {
            Common.Log.B(optionsManager != null, "");
            return optionsManager;
        }
        public bn Tutorial() {
            Common.Log.B(deckManager != null, "");
            return deckManager;
        }
        public bQ Keys() {
            Common.Log.B(inputManager != null, "");
            return inputManager;
        }
        public bp Mouse() {
            Common.Log.B(effectsManager != null, "");
            return effectsManager;
        }
        public NullStateHandler NullStateAccessor() {
            // No null test here, unlike the other accessors; the constructor sets this field
            // before anything else.
            return nullStateHandler;
        }
        /// <summary>
        /// Short-named forwarders that call the accessor named on the right, so each inherits that
        /// accessor's null test; C and f use new to hide inherited members with the same signature.
        /// </summary>
        public new Menus.MainMenuScreen C() => PageCache();
        public Menus.cj D() => Statistics();
        public Menus.HelpScreen E() => Options();
        public Menus.GameplayScreen F() => Help();
        public new Menus.GameOverScreen f() => Display();
        public Menus.cC G() => Sounds();
        public Menus.cH H() => Credits();
        public Menus.cJ J() => Debug();
        public Menus.ce k() => FinishScreen();
        public Menus.cd L() => Players();
        public Menus.ck M() => GameOver();
        public bk m() => Menu();
        public bK N() => Settings();
        public Menus.MainMenuScreen GetGameScreen() => PageCache();
        public Menus.ci GetReplayScreen() => Video();

        /// <summary>Closes the given number of open pages, the most recent first.</summary>
        public void a(int count) {
            // A count of zero or less runs no iterations; each pass calls A on the owning desktop
            // once.
            for (int i = 0; i < count; i++) {
                GetOwnerDesktop().A();
            }
        }

        // Constructors/destructors.
        public MainMenuScreen(GameBoard gameBoard, DisplaySettings settings, GameSession game, Pictures.WindowInput input, bk.bsd scoresLoaded, bk.bse scoresSaved) : base(gameBoard, input, false) {
            nullStateHandler = new NullStateHandler();

            // The accessor holds the session so its instance methods can serve as delegates for
            // bK, bn and bp. Those methods read game when they are called, not here.
            GameAccessor gameAccessor = new GameAccessor();
            gameAccessor.game = game;

            board = gameBoard;
            // The checks go through Common.Log.B; nothing in this constructor returns early on a
            // null board or session.
            Common.Log.B(board != null, "No program");

            // session is read back from the accessor, so both refer to the same game object.
            session = gameAccessor.game;
            Common.Log.B(session != null, "No game");


            // Every page receives the same session and this context, and those built with input
            // also get the window input; awardsPage instead takes a value read through
            // game.O().A(), which dereferences the session at this point.
            pageCache = new Menus.MainMenuScreen(gameAccessor.game, input, this);
            statsPage = new Menus.cL(gameAccessor.game, this);
            scoresPage = new Menus.cj(gameAccessor.game, this);
            awardsPage = new Menus.cY(this, gameAccessor.game.O().A());
            aboutPage = new Menus.ca(gameAccessor.game, this);
            helpScreen = new Menus.HelpScreen(gameAccessor.game, input, this);
            gameplayScreen = new Menus.GameplayScreen(gameAccessor.game, input, this);
            gameOverScreen = new Menus.GameOverScreen(gameAccessor.game, this);
            settingsScreen = new Menus.SettingsScreen(gameAccessor.game, input, this);
            displayOptionsPage = new Menus.cC(gameAccessor.game, input, this);
            soundOptionsPage = new Menus.cK(gameAccessor.game, input, this);
            inGamePage = new Menus.cH(gameAccessor.game, this);
            videosPage = new Menus.cl(gameAccessor.game, this);
            playerPage = new Menus.ci(gameAccessor.game, this);
            pausePage = new Menus.cI(gameAccessor.game, this);
            popupPage = new Menus.cJ(gameAccessor.game, this);
            dlcOverviewPage = new Menus.cD(gameAccessor.game, this);
            dlcCatalogPage = new Menus.cc(gameAccessor.game, this);
            finishPage = new Menus.ce(gameAccessor.game, this);
            extraPage = new Menus.ck(gameAccessor.game, this);
            friendsPage = new Menus.cd(gameAccessor.game, this);
            friendsListPage = new Menus.cE(gameAccessor.game, this);

            // adsPage is the one page built from the board instead of the session, with null as
            // its second argument.
            adsPage = new Menus.cw(gameBoard, null, this);

            // If the localized lookup yields null, the ?. passes null as the text argument instead
            // of throwing.
            scoreManager = new bk(gameBoard, settings, this, input, scoresLoaded, scoresSaved, Tutorials.Localizer.D("Country_Note_Scores")?.A(), true);

           // Several boolean switches come from Platform2 checks, so bK receives different
           // arguments on mobile and desktop. The bsv delegate is created on the first
           // construction and stored in a static field, so later constructions reuse the same
           // delegate. GetKeyBindings and ShowMouseControls are passed as delegates, so they run
           // when bK calls them, not here.
           optionsManager = new bK(gameBoard, settings, this, input, gameAccessor.game.Y(), gameAccessor.game.t(), true, !Platform2.IsMobileDetected(), false,
              true, !Platform2.IsMobileDetected(), true, Platform2.IsDesktopOrUnset(), true,
              true, !Platform2.IsMobileDetected(), true, false, true, new Menus.cp.bst(gameAccessor.GetOptions), new Menus.cp.bsu(gameAccessor.IsMainMenu), SettingsProvider.cachedOptions ?? (SettingsProvider.cachedOptions = new Menus.cp.bsv(SettingsProvider.instance.IsOptionsEnabled)), new Menus.cp.bsw(gameAccessor.TryAdvanceDay),
              new bK.bsb(gameAccessor.ApplyDimension), new Menus.cQ.btd(gameAccessor.ApplyFlag),
              new Menus.CameraEditorPanel.CameraProvider(gameAccessor.GetCameraRig), new Menus.CameraEditorPanel.RefreshCallback(gameAccessor.StopGameMusic),
              new Menus.co.bsr(gameAccessor.GetLightOptions), new Menus.co.bss(gameAccessor.StartGameMusic), new Menus.cQ.btc(gameAccessor.GetBoardView), null,
              new Menus.cO.bsp(GetKeyBindings), new Menus.cO.bsq(ShowMouseControls));

            // Must follow optionsManager, which it takes as an argument; its message text uses the
            // same null-tolerant lookup as scoreManager.
            deckManager = new bn(this, settings, optionsManager, new bn.buj(gameAccessor.GetCards), new bn.buk(gameAccessor.GetCardStyles), new bn.bul(gameAccessor.GetPageOptions), new Menus.cU.btl(gameAccessor.TryAdvance), new Menus.cv.bub(gameAccessor.GetPlayerName), new Menus.cv.buc(gameAccessor.GetPlayerTag), true, true, Tutorials.Localizer.D("Decks_Lock4ColsMessageSol")?.A(), new Menus.cu.btw(gameAccessor.LoadDeck));

            // Reads akU through session.e(), so session must be non-null by this line.
            inputManager = new bQ(this, null, session.e().akU);

            // inputManager is passed in, which fixes the order of these two constructions; the
            // remaining arguments are handed over unchanged.
            effectsManager = new bp(this,
               inputManager, new Menus.cW.bus(gameAccessor.GetPlayerId),
               bD.bqh.BmC, 7.81f,
               board.akU, null
               );


            // Each A(false).A(...) call hands over one tab description: a state key, short and
            // long titles built from a plain string and a localization key, and six callbacks
            // bound to one page. The pages must already exist, because each delegate binds to a
            // page instance.
            optionsManager.A(false).A(new Menus.cp.f() {
               bAr = MainMenuScreen.StateGeneralOptions,
               bAS = new Menus.cp.F("Main", "Options_MainTitleShort"),
               bAs = new Menus.cp.F("General Options", "Options_MainTitle"),
               bAT = new Menus.cp.bsx(settingsScreen.OnControlEvent),
               bAt = new Menus.cp.bsy(settingsScreen.A),
               bAu = new Menus.cp.bta(settingsScreen.OnReset),
               bAV = new Menus.cp.btb(settingsScreen.A),
               bAU = new Menus.cp.bsz(settingsScreen.OnMessage),
               bAv = new Menus.cp.e(settingsScreen.OnSetState)
            });

            // Same layout as the general tab, with every callback bound to displayOptionsPage.
            optionsManager.A(false).A(new Menus.cp.f() { // Displays.
               bAr = MainMenuScreen.StateDisplayOptions,
               bAS = new Menus.cp.F("Display", "Options_DisplayTitleShort"),
               bAs = new Menus.cp.F("Display Options", "Options_DisplayTitle"),
               bAT = new Menus.cp.bsx(displayOptionsPage.A),
               bAt = new Menus.cp.bsy(displayOptionsPage.A),
               bAu = new Menus.cp.bta(displayOptionsPage.a),
               bAV = new Menus.cp.btb(displayOptionsPage.A),
               bAU = new Menus.cp.bsz(displayOptionsPage.A),
               bAv = new Menus.cp.e(displayOptionsPage.A)
            });

            // Within this class, soundOptionsPage is reached only through these callbacks: it has
            // no accessor, and Validate does not pair it with a state.
            optionsManager.A(false).A(new Menus.cp.f() { // Sounds.
               bAr = MainMenuScreen.StateSoundOptions,
               bAS = new Menus.cp.F("Sounds", "Options_SoundsTitleShort"),
               bAs = new Menus.cp.F("Sounds", "Options_SoundsTitle"),
               bAT = new Menus.cp.bsx(soundOptionsPage.A),
               bAt = new Menus.cp.bsy(soundOptionsPage.A),
               bAu = new Menus.cp.bta(soundOptionsPage.a),
               bAV = new Menus.cp.btb(soundOptionsPage.A),
               bAU = new Menus.cp.bsz(soundOptionsPage.A),
               bAv = new Menus.cp.e(soundOptionsPage.A)
            }
            );
        }

        /// <summary>
        /// Reset has an empty body, and Handle ignores its input and only calls Common.Log.F with a
        /// null category.
        /// </summary>
        public class NullStateHandler {
            public void Reset() {
            }

            public void Handle(Pictures.WindowInput input) {
                Common.Log.F((Common.Log.LogCategory)null);
            }
        }

        // Public method section.

        // Override methods.
        public override bool Validate() {
            // Every check runs even after an earlier one fails, so each page and manager gets its
            // turn; the result is true only when none of them returned false.
            bool ok = true;

            // Each base A call pairs a state key with a page, and every pairing's result is folded
            // into ok.
            if (!A(MainMenuScreen.StateMain, pageCache)) {
                ok = false;
            }
            if (!A(MainMenuScreen.StateStats, statsPage)) {
                ok = false;
            }

            if (!A(MainMenuScreen.StateScores, scoresPage)) {
                ok = false;
            }
            if (!A(MainMenuScreen.StateAwards, awardsPage)) {
                ok = false;
            }

            if (!A(MainMenuScreen.StateAbout, aboutPage)) {
                ok = false;
            }

            if (!A(MainMenuScreen.StateHelp, helpScreen)) {
                ok = false;
            }
            if (!A(MainMenuScreen.StateGameOver, gameOverScreen)) {
                ok = false;
            }

            if (!A(MainMenuScreen.StateInGame, inGamePage)) {
                ok = false;
            }


            if (!A(MainMenuScreen.StateVideos, videosPage)) {
                ok = false;
            }
            if (!A(MainMenuScreen.StatePlayer, playerPage)) {
                ok = false;
            }

            if (!A(MainMenuScreen.StatePause, pausePage)) {
                ok = false;
            }
            if (!A(MainMenuScreen.StatePopup, popupPage)) {
                ok = false;
            }

            if (!A(MainMenuScreen.StateDlcOverview, dlcOverviewPage)) {
                ok = false;
            }
            if (!A(MainMenuScreen.StateDlcCatalog, dlcCatalogPage)) {
                ok = false;
            }

            if (!A(MainMenuScreen.StateFinish, finishPage)) {
                ok = false;
            }

            if (!A(MainMenuScreen.StateFriends, friendsPage)) {
                ok = false;
            }

            if (!A(MainMenuScreen.StateFriendsList, friendsListPage)) {
                ok = false;
            }

            if (!A(MainMenuScreen.StateAds, adsPage)) {
                ok = false;
            }

            // The log window, opened with F12.
            if (!A(MainMenuScreen.StateDebug, new App.CameraWindows.LogWindow(this))) {
                ok = false;
            }



            // Manager checks follow the page pairings, in construction order except that
            // effectsManager is checked before inputManager.
            if (!scoreManager.A(true)) {
                ok = false;
            }

            if (!optionsManager.A()) {
                ok = false;
            }

            if (!deckManager.c()) {
                ok = false;
            }
            if (!effectsManager.A()) {
                ok = false;
            }
            if (!inputManager.A()) {
                ok = false;
            }
            return ok;
        }

        List<Menus.cO.bso> GetKeyBindings() {
            // A new list is built on each call. Some key texts are literals such as Control + N,
            // and others are localized; the Menus.cO helper entries sit at fixed positions among
            // them.
            return new List<Menus.cO.bso>() {
                      new Menus.cO.bso(Tutorials.Localizer.D("Keys_NewGame"), "Control + N"),
                      new Menus.cO.bso(Tutorials.Localizer.D("Keys_MoveCursor"),
                        Tutorials.Localizer.D("Misc_ArrowKeys")),
                      new Menus.cO.bso(Tutorials.Localizer.D("Keys_MainPress"),
                        Tutorials.Localizer.D("Misc_SpaceKey")),
                      new Menus.cO.bso(Tutorials.Localizer.D("Keys_SecondaryPress"),
                        Tutorials.Localizer.D("Misc_EnterKey")),
                      new Menus.cO.bso(Tutorials.Localizer.D("Keys_Undo"), "Control + Z"),
                      new Menus.cO.bso(Tutorials.Localizer.D("Keys_Redo"), "Control + Y"),
                      new Menus.cO.bso(Tutorials.Localizer.D("Keys_DeckCardKeyText"),
                        Tutorials.Localizer.D("Misc_TabKey")),
                      new Menus.cO.bso(Tutorials.Localizer.D("Keys_FoundationKeyText"), "F"),
                      new Menus.cO.bso(Tutorials.Localizer.D("Keys_Auotplay"), "A"),
                      new Menus.cO.bso(Tutorials.Localizer.D("Keys_Rules"), "F1"),
                      Menus.cO.A("O"),
                      Menus.cO.c(),
                      Menus.cO.D(),
                      Menus.cO.d(),
                      Menus.cO.E(),
                      new Menus.cO.bso(Tutorials.Localizer.D("Keys_ShowScores"), "S"),
               new Menus.cO.bso(Tutorials.Localizer.D("Keys_SwapButtons"), "W"),
               new Menus.cO.bso(Tutorials.Localizer.D("Keys_Pause"), "P"),
               Menus.cO.b(),
               Menus.cO.C()
            };
        }

        void ShowMouseControls() {
            // Each lookup calls A() on its result with no null guard, unlike the ?. lookups in the
            // constructor.
            string leftButton = Tutorials.Localizer.D("Misc_LeftMouseButton").A();
            string rightButton = Tutorials.Localizer.D("Misc_RightMouseButton").A();
            string quickMoves = Tutorials.Localizer.D("Keys_MouseControlsQuickMoves").A();
            string dragCards = Tutorials.Localizer.D("Keys_MouseControlsDragCrards").A();
            string swapText = Tutorials.Localizer.D("Keys_MouseControlsSwap").A();
            string message = "";
            // With SwapMouseButtons set, the left button does quick moves and the right drags
            // cards; otherwise the roles are reversed. In both cases the swap hint follows after a
            // blank line.
            if (session.b(false).Misc.SwapMouseButtons) {
                message = leftButton + ": " + quickMoves + "\n"
                   + rightButton + ": " + dragCards + "\n\n"
                   + swapText;
            } else {
                message = leftButton + ": " + dragCards + "\n"
                   + rightButton + ": " + quickMoves + "\n\n"
                   + swapText;
            }
            // The finished title and message go to session.D(false).a.
            session.D(false).a(Tutorials.Localizer.D("Keys_MouseControlsMessageTitle").A(), message
               );
        }

        // --- Changes to the game.
        public override void Activate() {
        }
        public override void A(CacheKey key) {
        }
        /// <summary>
        /// The only lifecycle override here with a body.
        /// </summary>
        public override void Shutdown() {
            YH.L().c();
        }
        public override void a(CacheKey key) {
        }
        public override void Deactivate() {
        }
        // ---

        // ---
        public bool Update() {
            // Same all-run pattern as Validate: a null manager is skipped, and any false return
            // makes the result false.
            bool ok = true;

            if (scoreManager != null) {
                if (!scoreManager.D()) {
                    ok = false;
                }
            }
            if (optionsManager != null) {
                if (!optionsManager.b()) {
                    ok = false;
                }
            }
            if (deckManager != null) {
                if (!deckManager.d()) {
                    ok = false;
                }
            }


            // Only one of these three branches runs, chosen by comparing base.f() with state keys;
            // the ads check is a separate if, so it is decided on its own.
            if (base.f() == StateMain) {
                PageCache().ShowNewBadge();
            } else if (base.f() == StateFriends) {
                Players().D();
            } else if (base.f() == StateDlcOverview) {
                DlcOverview().A(false);
            }
            // adsPage.b() affects the result only while base.f() equals StateAds.
            if (base.f() == StateAds) {
                if (!adsPage.b()) {
                    ok = false;
                }
            }

            return ok;
        }
        public void Render() {
            if (scoreManager != null) {
                scoreManager.d();
            }
            if (optionsManager != null) {
                optionsManager.C();
            }
            if (deckManager != null) {
                deckManager.E();
            }

            // Unlike Update, these three calls run whatever base.f() returns, and they go through
            // accessors that do not stop on a null field.
            PageCache().HideNewBadge();
            Players().d();
            DlcOverview().b();


            if (base.f() == StateAds) {
                adsPage.C();
            }
        }

        // Constants.
        public static readonly CacheKey StateNone = new CacheKey("NONE");

        /// <summary>
        /// StateMain through StateAds are the keys that Validate pairs with pages; the three keys
        /// ending in lowercase o label the option tabs added in the constructor.
        /// </summary>
        public static readonly CacheKey StateMain = new CacheKey("MAIN"); // MAIN.
        public static readonly CacheKey StateAbout = new CacheKey("ABOU");
        public static readonly CacheKey StateGame = new CacheKey("GAME"); //  GAME.
        public static readonly CacheKey StateScores = new CacheKey("SCOR");
        public static readonly CacheKey StateStats = new CacheKey("STAT"); //  STAT.
        public static readonly CacheKey StateAwards = new CacheKey("AWAR");
        public static readonly CacheKey StatePause = new CacheKey("PAUS"); //  PAUS.
        public static readonly CacheKey StateHelp = new CacheKey("HELP");
        public static readonly CacheKey StatePopup = new CacheKey("POPU"); //  POPU.

        public static readonly CacheKey StateFriends = new CacheKey("FRND"); // Friends
        public static readonly CacheKey StateFriendsList = new CacheKey("FRLS");
        public static readonly CacheKey StateGameOver = new CacheKey("GOVR");

        public static readonly CacheKey StateInGame = new CacheKey("INGM");
        public static readonly CacheKey StateFinish = new CacheKey("FINF");


        public static readonly CacheKey StateVideos = new CacheKey("VIDS");
        public static readonly CacheKey StatePlayer = new CacheKey("PLYR");
        public static readonly CacheKey StateDebug = new CacheKey("DEBG");
        public static readonly CacheKey StateDesign = new CacheKey("DESN");

        public static readonly CacheKey StateDlcOverview = new CacheKey("DLCO");
        public static readonly CacheKey StateDlcCatalog = new CacheKey("DLCC");

        public static readonly CacheKey StateAds = new CacheKey("GADS"); // GADS.

        public static readonly CacheKey StateGeneralOptions = new CacheKey("GENo"); // GENERAL OPTIONS
        public static readonly CacheKey StateDisplayOptions = new CacheKey("DISo");
        public static readonly CacheKey StateSoundOptions = new CacheKey("SNDo");

        /// <summary>
        /// Each method except GetOptions tests game itself, so a delegate handed out earlier still
        /// behaves when game is null. In that case getters return null, TryAdvanceDay and
        /// TryAdvance return false, and the void methods do nothing. GetOptions calls game.x()
        /// directly.
        /// </summary>
        private sealed class GameAccessor {
            public GameSession game;

            internal bi.Options GetOptions() {
                return game.x();
            }

            internal bool IsMainMenu() {
                // A missing session counts as not being in the main menu.
                return game != null && game.v() == GameSession.GameState.MainMenu;
            }

            /// <summary>
            /// Returns true whenever a session exists; it reports that aD was called, not any
            /// result of it.
            /// </summary>
            internal bool TryAdvanceDay() {
                if (game == null) {
                    return false;
                }
                game.aD();
                return true;
            }

            internal void ApplyFlag(bool value) {
                if (game == null) {
                    return;
                }
                game.f(value);
            }

            internal void ApplyDimension(in Engine.Dimension dimension, bool value) {
                if (game == null) {
                    return;
                }
                game.A(in dimension, value);
            }

            /// <summary>
            /// Bound to CameraProvider in the constructor; null without a session.
            /// </summary>
            internal CameraRig GetCameraRig() {
                if (game == null) {
                    return null;
                }
                return game.o();
            }

            /// <summary>
            /// Bound to RefreshCallback; calls game.F(true) only when a session exists.
            /// </summary>
            internal void StopGameMusic() {
                if (game != null) {
                    game.F(true);
                }
            }

            internal LightPresets.Options GetLightOptions() {
                // b(false) is called twice, once for the null test and once to read LightOptions.
                if (game == null || game.b(false) == null) {
                    return null;
                }
                return game.b(false).LightOptions;
            }

            /// <summary>
            /// Bound to bss; calls game.e(true) only when a session exists.
            /// </summary>
            internal void StartGameMusic() {
                if (game != null) {
                    game.e(true);
                }
            }

            internal bL GetBoardView() {
                if (game == null) {
                    return null;
                }
                return game.Y();
            }

            internal CardsCore.Cards GetCards() {
                if (game == null) {
                    return null;
                }
                return game.g();
            }

            internal bO GetCardStyles() {
                if (game == null) {
                    return null;
                }
                return game.h();
            }

            internal CardResources GetPageOptions() {
                if (game == null) {
                    return null;
                }
                return game.H();
            }

            /// <summary>
            /// Same body as TryAdvanceDay; bound to the btl callback of deckManager.
            /// </summary>
            internal bool TryAdvance() {
                if (game == null) {
                    return false;
                }
                game.aD();
                return true;
            }

            internal string GetPlayerName() {
                // A null session or a null a(true) result gives null instead of throwing.
                return game?.a(true)?.A(true);
            }

            internal string GetPlayerTag() {
                return game?.a(true)?.afX;
            }

            /// <summary>
            /// Bound to the btw callback of deckManager; ignored without a session.
            /// </summary>
            internal void LoadDeck(string name, CardsCore.Cards.DeckSource source) {
                if (game == null) {
                    return;
                }
                game.A(name, source);
            }

            /// <summary>
            /// Same chain as GetPlayerName.
            /// </summary>
            internal string GetPlayerId() {
                return game?.a(true)?.A(true);
            }
        }

        /// <summary>
        /// Holds one static instance whose IsOptionsEnabled backs the bsv delegate that the
        /// constructor caches in cachedOptions.
        /// </summary>
        private sealed class SettingsProvider {
            public static Menus.cp.bsv cachedOptions;
            public static readonly SettingsProvider instance = new SettingsProvider();

            /// <summary>
            /// The answer comes from Platform2.IsHybridSupported on every call.
            /// </summary>
            internal bool IsOptionsEnabled() {
                return Platform2.IsHybridSupported();
            }
        }

    }
}

/*
 * Runs the in-game screen. Enter sizes the layout markers from a reference width, computes the
 * desktop viewport, loads a saved layout, works out which autoplay levels the current game allows
 * and shows the seed of the last saved game. On desktop, OnGameStateChanged draws that layout into
 * the viewport through DrawLayout. HandleButton routes presses to the autoplay choice, a chain of
 * help messages, the deal-number dialogs and mobile-only rules, tutorial and help screens. The
 * autoplay methods share autoplayLevels, a 0/1 flag per level, and convert between a level (0..3)
 * and its position among available levels by adding up those flags.
 */
using Tutorials;
using Common;
using App.Pictures;
using App.Options;
using Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Solitaire.Core;
using System;
using System.Collections.Generic;
using System.Globalization;
namespace App.Menus
{
    /// <summary>
    ///     In-game screen.
    /// </summary>
    public class GameplayScreen : bx
    {
        private GameSession game;
        /// <summary>
        /// Taken from game.K() in the constructor; both game and gen are checked by Log.B there.
        /// </summary>
        private GenClass gen;
        /// <summary>
        /// Game state read from a layout file by ChooseLayout and drawn by DrawLayout; while null,
        /// nothing is drawn.
        /// </summary>
        private GenClass.GameState layout;
        /// <summary>
        /// Taken from TableauMarker on the first Enter only, so repeated resizing never scales from
        /// an already scaled width.
        /// </summary>
        private float referenceWidth;
        /// <summary>
        /// One flag per autoplay level, filled by ComputeAutoplayOptions.
        /// </summary>
        private sbyte[] autoplayLevels = new sbyte[4];
        /// <summary>
        /// Drawing area in target pixels, set by UpdateViewport and applied in OnGameStateChanged.
        /// </summary>
        private Viewport viewport;
        /// <summary>
        /// Text edited by the deal-number dialog and read again by both of its callbacks.
        /// </summary>
        private StringHolder dealNumber;
        /// <summary>
        /// Original button bounds captured on mobile; UpdateRulesButton restores or adjusts the
        /// buttons from them.
        /// </summary>
        private Dimension? rulesButtonBounds;
        private Dimension? helpButtonBounds;
        /// <summary>
        /// Guards PrepareContent against running again while it is already running.
        /// </summary>
        public bool isStarting;
        /// <summary>
        /// Seed cache: savedSeedFile names the file it came from, so Enter reads that file again
        /// only when the name changes.
        /// </summary>
        private uint? savedSeed;
        private string savedSeedFile;
        /// <summary>
        /// 1, 2 or 3 names which file layout was read from, and 0 means none. Together with
        /// layoutFile it lets ChooseLayout reuse layout without reading the file.
        /// </summary>
        private sbyte layoutSource;
        private string layoutFile;
        /// <summary>
        ///     The constructor.
        /// </summary>
        /// <param name="game">    The game object. </param>
        /// <param name="input">   The input object. </param>
        /// <param name="context"> The context object. </param>
        public GameplayScreen(GameSession game, WindowInput input, Context context) : base(input, context)
        {
            this.game = game;
            Log.B(this.game != null, "No game.");
            gen = (this.game.K());
            Log.B(gen != null, "No gen.");
        }
        ///<summary>
        /// 	<para>Overridable function called when the scene is made the current scene.</para>
        ///</summary>
        ///<param name="tag"> User data. </param>
        public override void Enter(object tag = null)
        {
            // PreviewHeading and MobilePreviewBox are null-checked because not every screen
            // definition has them.
            if (PreviewHeading != null)
            {
                PreviewHeading.ae();
            }
            if (Platform2.IsMobileDetected() && MobilePreviewBox != null)
            {
                MobilePreviewBox.ae();
            }
            // The width of TableauMarker is taken as the reference on the first visit, before
            // ApplyLayoutSizes resizes TableauMarker, so later sizes are scaled from it.
            if (referenceWidth <= 0f)
            {
                referenceWidth = (float)TableauMarker.u();
            }
            // Markers are resized before the viewport is computed.
            ApplyLayoutSizes();
            UpdateViewport();
            // Both calls run before ChooseLayout; ChooseLayout also returns early on mobile.
            gen.bu();
            game.o().a(10);
            game.F(false);
            if (!Platform2.IsMobileDetected())
            {
                ChooseLayout();
            }
            // Availability must be computed before UpdateAutoplayButton reads autoplayLevels.
            ComputeAutoplayOptions();
            UpdateAutoplayButton();
            if (Platform2.IsMobileDetected())
            {
                if (RulesButton != null)
                {
                    if (HelpButton != null)
                    {
                        // The bounds are captured before UpdateRulesButton, which restores them or
                        // offsets them by 20.
                        rulesButtonBounds = new Dimension?(RulesButton.s());
                        helpButtonBounds = new Dimension?(HelpButton.s());
                        if (game.M().A(true))
                        {
                            UpdateRulesButton(new int?(0));
                        }
                        else
                        {
                            UpdateRulesButton(null);
                        }
                    }
                }
            }
            // The deal number shows the seed of the last saved game only if that game started from
            // a seed; otherwise it is blank.
            if (DealNumber != null)
            {
                GenClass.LabeledText lastGame = gen.A(GenClass.bcm.ajv, false);
                if ((lastGame != null) && ( ((StringUtil.a(lastGame.Text)) && (FileStorage.b(lastGame.Label, lastGame.Text, false)))))
                {
                    // The file is read only when its name differs from the cached one, so
                    // returning to the screen reuses savedSeed.
                    if (!(StringUtil.A(savedSeedFile, lastGame.Text)))
                    {
                        savedSeed = null;
                        savedSeedFile = null;
                        bool loaded;
                        GenClass.GameState state = gen.A(lastGame, false, null, false, out loaded);
                        if ((loaded) && ( (state != null)))
                        {
                            if (state.aKb.GameStartedWithSeed)
                            {
                                savedSeed = new uint?(state.aKb.ShuffleSeed);
                            }
                            else
                            {
                                savedSeed = null;
                            }
                            savedSeedFile = lastGame.Text;
                        }
                    }
                }
                else
                {
                    // A missing or unreadable last-game file clears the cache, so the label is
                    // blanked.
                    savedSeed = null;
                    savedSeedFile = null;
                }
                if (savedSeed.HasValue)
                {
                    DealNumber.A(savedSeed.Value.ToString());
                }
                else
                {
                    DealNumber.B("");
                }
            }
            game.bvp(false).C().b();
            // On phones the buttons are grouped, and TutorialButton joins the group only when
            // aqj.aM() is true.
            if (Platform2.IsPhoneDetected())
            {
                if (aqj.aM())
                {
                    MenuItem.A(new List<MenuItem>
                    {
                        RulesButton,
                        HelpButton,
                        TutorialButton
                    });
                }
                else
                {
                    MenuItem.A(new List<MenuItem>
                    {
                        HelpButton,
                        RulesButton
                    });
                }
            }
            // Runs last, after the layout and options above are settled; it returns at once on
            // mobile or while already running.
            PrepareContent();
        }
        /// <summary>
        ///     The widget callback function.
        /// </summary>
        /// <param name="button"> The widget sending the callback. </param>
        /// <param name="change"> User data. </param>
        public override bool HandleButton(MenuItem button, MenuItem.ChangeRecord change)
        {
            // Returns true for every known button, even the rules, tutorial and help buttons that
            // act only on mobile. Unknown buttons return false.
            if (button == AutoplayChoice)
            {
                //	autoplay changed
                CycleAutoplayLevel();
            }
            else
            {
                if (button == AutoplayHelp)
                {
                    //	autoplay messages
                    ShowAutoplayDialog();
                }
                else
                {
                    if (button == DealNumber)
                    {
                        //	game number
                        ShowDealNumberDialog();
                    }
                    else
                    {
                        if (button == RulesButton)
                        {
                            if (Platform2.IsMobileDetected())
                            {
                                ShowInGameRules();
                            }
                        }
                        else
                        {
                            if (button == TutorialButton)
                            {
                                if (Platform2.IsMobileDetected())
                                {
                                    ShowTutorial();
                                }
                            }
                            else
                            {
                                if (button == HelpButton)
                                {
                                    if (Platform2.IsMobileDetected())
                                    {
                                        ShowHelpHint();
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Shows waste slots 1..3 according to WasteCount and scales two areas from the reference
        /// width. For example, with a width of 200 and 4 foundations FoundationsMarker becomes
        /// 200*97/100 = 194; with 8 tableau columns TableauMarker becomes 200*8/100 = 16. Both are
        /// kept at least 1 wide.
        /// </summary>
        public void ApplyLayoutSizes()
        {
            // Uses the setup of gen.CurrentGame; WasteCount 0 hides all three waste slots.
            GenClass.GameSetup setup = gen.GameSetups[(int)gen.CurrentGame];
            WasteSlot1.B(setup.WasteCount >= 1);
            WasteSlot2.B(setup.WasteCount >= 2);
            WasteSlot3.B(setup.WasteCount >= 3);
            Dimension bounds = FoundationsMarker.s();
            bounds.W = referenceWidth * (101f - (float)setup.FoundationCount) / 100f;
            // Example: with 101 or more foundations the formula gives 0 or less, so the width is
            // set to 1.
            if (bounds.W <= 1f)
            {
                bounds.W = 1f;
            }
            FoundationsMarker.a(ref bounds);
            bounds = TableauMarker.s();
            bounds.W = referenceWidth * (float)setup.TableauCount / 100f;
            if (bounds.W <= 1f)
            {
                bounds.W = 1f;
            }
            TableauMarker.a(ref bounds);
        }
        /// <summary>
        ///     Stores the layout together with the current game state.
        /// </summary>
        public void LoadLayout()
        {
            // Does nothing on mobile or without gen.
            if (Platform2.IsMobileDetected())
            {
                return;
            }
            if (gen == null)
            {
                return;
            }
            if (layout == null)
            {
                // layout is created on first use from game.g() and then reused.
                layout = new GenClass.GameState(game.g());
            }
            // layout and CurrentGameState go through CopyGameState, and CurrentGameState is then
            // written to the file for bcm.ajW.
            gen.CopyGameState(layout, ref gen.CurrentGameState, true, true);

            GenClass.LabeledText file = gen.A(GenClass.bcm.ajW, true);
            gen.A(file, gen.CurrentGameState, false);
        }
        /// <summary>
        ///     Loads the layout from the first source that can be read.
        /// </summary>
        public void ChooseLayout()
        {
            if (Platform2.IsMobileDetected())
            {
                return;
            }
            if (gen == null)
            {
                return;
            }
            // Sources are tried in order: bcm.ajW (source 1), bcm.ajX (source 2) and bcm.ajw
            // (source 3). The first that gives a layout wins, and a source is reused without
            // reading when layoutSource and layoutFile already match it.
            gen.g(true);
            bool found = false;
            GenClass.LabeledText file = gen.A(GenClass.bcm.ajW, false);
            if ((layout != null) && ((layoutSource == 1)) && ((StringUtil.A(file.Text, layoutFile))))
            {
                if (layout != null)
                {
                    found = true;
                }
            }
            else
            {
                if (FileStorage.g(file.Text, false))
                {
                    bool loaded;
                    layout = gen.A(file, false, null, true, out loaded);
                    if (layout != null)
                    {
                        found = true;
                        layoutFile = file.Text;
                        layoutSource = 1;
                    }
                    else
                    {
                        // An ajW file that exists but gives no layout is deleted; a failing ajX
                        // file is left in place.
                        FileStorage.F(file.Text, true);
                    }
                }
            }
            if (!found)
            {
                file = gen.A(GenClass.bcm.ajX, false);
                if ((layout != null) && ((layoutSource == 2)) && ((StringUtil.A(file.Text, layoutFile))))
                {
                    if (layout != null)
                    {
                        found = true;
                    }
                }
                else
                {
                    if (FileStorage.g(file.Text, false))
                    {
                        bool loaded;
                        layout = gen.A(file, false, null, true, out loaded);
                        if (layout != null)
                        {
                            found = true;
                            layoutFile = file.Text;
                            layoutSource = 2;
                        }
                    }
                }
            }
            if (!found)
            {
                file = gen.A(GenClass.bcm.ajw, false);
                if ((layout != null) && ((layoutSource == 3)) && ((StringUtil.A(file.Text, layoutFile))))
                {
                    if (layout != null)
                    {
                        found = true;
                    }
                }
                else
                {
                    if (FileStorage.g(file.Text, false))
                    {
                        bool loaded;
                        layout = gen.A(file, false, null, true, out loaded);
                        if (layout != null)
                        {
                            found = true;
                            layoutFile = file.Text;
                            layoutSource = 3;
                        }
                        else
                        {
                            // A failing ajw file is deleted as well.
                            FileStorage.F(file.Text, true);
                        }
                    }
                }
            }
            //	validate layout
            if (found)
            {
                // A layout that fails validation causes the ajW and ajw files to be deleted and
                // the cache to be reset, so the next call reads from disk again.
                if (!IsLayoutValid())
                {
                    found = false;

                    //	remove the layout if failed
                    file = gen.A(GenClass.bcm.ajW, false);
                    if (FileStorage.g(file.Text, false))
                    {
                        FileStorage.F(file.Text, true);
                    }
                    file = gen.A(GenClass.bcm.ajw, false);
                    if (FileStorage.g(file.Text, false))
                    {
                        FileStorage.F(file.Text, true);
                    }

                    layoutFile = null;
                    layoutSource = 0;
                }
            }
            if (found)
            {
                ApplyLayoutToGame();
            }
            else
            {
                // With no usable layout, layout is cleared so DrawLayout draws nothing.
                layout = null;
            }
        }
        public bool IsLayoutValid()
        {
            if (Platform2.IsMobileDetected())
            {
                Log.e("Should not be called.");
                return false;
            }
            if ( ((gen == null) || (layout == null)))
            {
                return false;
            }
            if (gen == null)
            {
                return false;
            }
            // Allowed element counts are aKD 0..28, aKF 0..11, aKd 0..12, aKe 0..64 and aKE 0..52.
            // Example: an aKe count of 65 makes the layout invalid.
            if ( ((layout.aKD.A() < 0)
                        || (layout.aKD.A() > 28)
                        || (layout.aKF.A() < 0)
                        || (layout.aKF.A() > 11)
                        || (layout.aKd.A() < 0)
                        || (layout.aKd.A() > 12)
                        || (layout.aKe.A() < 0)
                        || (layout.aKe.A() > 64)
                        || (layout.aKE.A() < 0)
                        || (layout.aKE.A() > 52)))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        ///     Applies the layout to the game.
        /// </summary>
        public void ApplyLayoutToGame()
        {
            if (Platform2.IsMobileDetected())
            {
                Log.e("Should not be called.");
                return;
            }
            if (gen == null)
            {
                return;
            }
            if (layout == null)
            {
                Log.e("No layout gen.");
                return;
            }

            // Every element's Jl is cleared before the elements are passed to game.k() below.
            layout.aKC.Jl = null;
            layout.aKc.Jl = null;
            for (int j = 0; j < layout.aKD.A(); j++)
            {
                layout.aKD.a(j).Jl = null;
            }
            for (int j = 0; j < layout.aKF.A(); j++)
            {
                layout.aKF.a(j).Jl = null;
            }
            for (int j = 0; j < layout.aKd.A(); j++)
            {
                layout.aKd.a(j).Jl = null;
            }
            for (int j = 0; j < layout.aKe.A(); j++)
            {
                layout.aKe.a(j).Jl = null;
            }
            for (int j = 0; j < layout.aKE.A(); j++)
            {
                layout.aKE.a(j).Jl = null;
            }

            // Ranks and the deck space type are set first, and the waste gets (-1, 500) only when
            // ShowWaste is set.
            game.k().A((short)(int)layout.aKb.FoundationRank, 10);
            game.k().A((short)(int)layout.aKb.TableauSpaceRank, 200);
            game.k().A(layout.aKb.FanSpaceRank, 300);
            game.k().A(layout.aKb.DeckSpaceType);
            if (layout.aKb.ShowWaste)
            {
                game.k().A(-1, 500);
            }
            // Elements are passed in this order: deck, waste (if shown), aKD, aKF, aKd, then aKE
            // entries with UserData1 > 0, and aKe last.
            game.k().A(layout.aKC, false);
            if (layout.aKb.ShowWaste)
            {
                game.k().A(layout.aKc, false);
            }
            for (int j = 0; j < layout.aKD.A(); j++)
            {
                game.k().A(layout.aKD.a(j), false);
            }
            for (int j = 0; j < layout.aKF.A(); j++)
            {
                game.k().A(layout.aKF.a(j), false);
            }
            for (int j = 0; j < layout.aKd.A(); j++)
            {
                game.k().A(layout.aKd.a(j), false);
            }
            for (int j = 0; j < layout.aKE.A(); j++)
            {
                if (layout.aKE.a(j).Jk.UserData1 <= 0)
                {
                    continue;
                }
                game.k().A(layout.aKE.a(j), false);
            }

            for (int j = 0; j < layout.aKe.A(); j++)
            {
                game.k().A(layout.aKe.a(j), false);
            }
        }
        //	-- AUTOPLAY LEVELS POPUP MESSAGE
        public void UpdateAutoplayButton()
        {
            if ((AutoplayChoice == null) || (AutoplayHelp == null))
            {
                return;
            }
            // count is the number of available levels and becomes the choice's item count.
            int count = 0;
            for (int i = 0; i < 4; i++)
            {
                count += autoplayLevels[i];
            }
            if (count > 0)
            {
                AutoplayChoice.OpenItem();
                AutoplayChoice.a(count, new WindowInput.bno(GetAutoplayLabel));
                UserOptionsManager.GameOptions options = game.B(false).GetCurrentGameOptions().GameOptions;
                int index = 0;
                // Converts the stored level to an item index. Example: with flags [1,0,1,1] and
                // AutoplayLevel 2, level 0 adds 1, level 1 adds 0, so index 1 is selected.
                for (int level = 0; level < 4; level++)
                {
                    if (options.AutoplayLevel == level)
                    {
                        AutoplayChoice.A(index, false);
                    }
                    index += autoplayLevels[level];
                }
                return;
            }
            // With no level available, the choice is closed and given a "not available" label.
            AutoplayChoice.CloseItem();
            AutoplayChoice.A(Tutorials.Localizer.D("Game_AutoplayNotAvailable"));
        }
        public string GetAutoplayLabel(int item, MenuItem button)
        {
            // Inverse of the mapping in UpdateAutoplayButton. Example: with flags [1,0,1,1], item
            // 1 matches index 1 at level 1, but that flag is 0, so level 2 is used and entry 2 of
            // the list is returned. An item with no match gets the fixed fallback text.
            int index = 0;
            for (int level = 0; level < 4; level++)
            {
                if (item == index)
                {
                    if (autoplayLevels[level] != 0)
                    {
                        if (level == 0)
                        {
                            return Tutorials.Localizer.B("Game_AutoplayList", 0)?.A();
                        }
                        if (level == 1)
                        {
                            return Tutorials.Localizer.B("Game_AutoplayList", 1)?.A();
                        }
                        if (level == 2)
                        {
                            return Tutorials.Localizer.B("Game_AutoplayList", 2)?.A();
                        }
                        if (level == 3)
                        {
                            return Tutorials.Localizer.B("Game_AutoplayList", 3)?.A();
                        }
                    }
                }
                index += autoplayLevels[level];
            }
            return "Autoplay: ???";
        }
        public void CycleAutoplayLevel()
        {
            if (AutoplayChoice == null)
            {
                return;
            }
            UserOptionsManager.GameOptions options = game.B(false).GetCurrentGameOptions().GameOptions;
            // Stores the level of the selected item; a selection that matches no available level
            // leaves the option unchanged.
            int selected = AutoplayChoice.Br();
            int index = 0;
            for (var level = (sbyte)0; level < 4; level++)
            {
                if ((selected == index) && (autoplayLevels[level] != 0))
                {
                    options.AutoplayLevel = level;
                    return;
                }
                index += autoplayLevels[level];
            }
        }
        public void ShowAutoplayDialog()
        {
            // Three messages are chained, and each callback opens the next one whatever choice
            // closed the previous.
            Yd.A(Tutorials.Localizer.D("Game_AutoplayLevels")?.A(), Tutorials.Localizer.D("GameAutoplayMessage1")?.A(), new WindowInput.DialogCallback(ShowAutoplayMessage2));
        }
        private void ShowAutoplayMessage2(WindowInput.DialogChoice choice)
        {
            Yd.A(null, Tutorials.Localizer.D("GameAutoplayMessage2")?.A(), new WindowInput.DialogCallback(ShowAutoplayMessage3));
        }
        private void ShowAutoplayMessage3(WindowInput.DialogChoice choice)
        {
            Yd.a(null, Tutorials.Localizer.D("GameAutoplayMessage3")?.A());
        }
        //	-- AUTOPLAY AVAILABILITY
        public void ComputeAutoplayOptions()
        {
            GenClass.GameSetup setup = gen.GameSetups[(int)gen.CurrentGame];
            // All flags are cleared first, so a game without ColumnFlags[0] has no autoplay at
            // all.
            for (int i = 0; i < 4; i++)
            {
                autoplayLevels[i] = 0;
            }
            if (setup.ColumnFlags[0])
            {
                // When at least two of flags 1–3 are set, each one is copied. Otherwise they are
                // copied too, but exactly one is expected and any other count is logged. Example:
                // [T,F,F,F] gives [1,0,0,0] and a log entry. Level 0 is available whenever
                // ColumnFlags[0] is set.
                if (setup.ColumnFlags[1] && setup.ColumnFlags[2] || ((setup.ColumnFlags[1] && setup.ColumnFlags[3]) || (setup.ColumnFlags[2] && setup.ColumnFlags[3])))
                {
                    if (setup.ColumnFlags[1])
                    {
                        autoplayLevels[1] = 1;
                    }
                    if (setup.ColumnFlags[2])
                    {
                        autoplayLevels[2] = 1;
                    }
                    if (setup.ColumnFlags[3])
                    {
                        autoplayLevels[3] = 1;
                    }
                }
                else
                {
                    if (setup.ColumnFlags[1])
                    {
                        autoplayLevels[1] = 1;
                    }
                    if (setup.ColumnFlags[2])
                    {
                        autoplayLevels[2] = 1;
                    }
                    if (setup.ColumnFlags[3])
                    {
                        autoplayLevels[3] = 1;
                    }
                    if (((autoplayLevels[1] + autoplayLevels[2]) + autoplayLevels[3]) != 1)
                    {
                        Log.e("Autoplay problem");
                    }
                }
                autoplayLevels[0] = 1;
            }
        }
        //	-- AUTO PLAY
        public bool A(out string message) => ChangeAutoplayLevel(out message);
        public bool ChangeAutoplayLevel(out string message)
        {
            int total = 0;
            message = null;
            for (int i = 0; i < 4; i++)
            {
                total += autoplayLevels[i];
            }
            // With nothing available, the message explains that and the option is left unchanged.
            if (total == 0)
            {
                message = Tutorials.Localizer.D("Game_AutoplayNotAvailable2")?.A();
                return false;
            }
            var options = game.B(false).GetCurrentGameOptions().GameOptions;
            int count = 0;
            var current = (sbyte)-1;
            var next = (sbyte)-1;
            // next is the first available level after the current one. Example: with flags
            // [1,0,1,1], current level 2 gives 3.
            for (var level = (sbyte)0; level < 4; level++)
            {
                if (options.AutoplayLevel == level)
                {
                    current = level;
                }
                else
                {
                    if ((current >= 0) && (next < 0) && (autoplayLevels[level] != 0))
                    {
                        next = level;
                    }
                }
                count += autoplayLevels[level];
            }
            // No available level after the current one wraps round to the first available level.
            // Example: current level 3 gives 0. An AutoplayLevel outside 0..3 leaves current at
            // -1, so the wrap also decides there.
            if (next < 0)
            {
                for (var level = (sbyte)0; level < 4; level++)
                {
                    if (autoplayLevels[level] != 0)
                    {
                        next = level;
                        break;
                    }
                }
            }
            if (next < 0)
            {
                message = "Internal error changing autoplay options";
                return false;
            }
            if (next == 0)
            {
                message = Tutorials.Localizer.B("Game_Autoplay2List", 0)?.A();
            }
            if (next == 1)
            {
                message = Tutorials.Localizer.B("Game_Autoplay2List", 1)?.A();
            }
            if (next == 2)
            {
                message = Tutorials.Localizer.B("Game_Autoplay2List", 2)?.A();
            }
            if (next == 3)
            {
                message = Tutorials.Localizer.B("Game_Autoplay2List", 3)?.A();
            }
            // The message names the new level, and the option is updated only on success.
            options.AutoplayLevel = next;
            return true;
        }
        //	-- GAME NUMBER
        public void ShowDealNumberDialog()
        {
            uint? lastDeal = gen.F(true);
            // The dialog is prefilled with the last deal when it is positive; otherwise it starts
            // empty.
            if ((lastDeal.HasValue) && (((lastDeal.Value > 0))))
            {
                dealNumber = new StringHolder(lastDeal.Value.ToString());
            }
            else
            {
                dealNumber = new StringHolder("");
            }
            // Computes 4200000 × 1000 + 94967295 = 4294967295 and logs only if that differs from
            // uint.MaxValue.
            uint check = 4200000u;
            check *= 1000u;
            check += 94967295u;
            if (uint.MaxValue != check)
            {
                Log.e("Update function: " + uint.MaxValue);
            }
            Yd.A(null, Tutorials.Localizer.D("Game_EnterNewDealNumber")?.A(), dealNumber, new WindowInput.DialogCallback(OnDealNumberEntered), 10, null, MenuItem.bld.BEQ);
        }
        public void OnDealNumberEntered(WindowInput.DialogChoice choice)
        {
            int length = 0;
            // Only the BHE choice is processed. The text must have 1–10 characters, all digits
            // 0–9; 10 is the number of digits in 4294967295.
            if (choice != WindowInput.DialogChoice.BHE)
            {
                return;
            }
            length = dealNumber.A().Length;
            if ((length < 1) || (length > 10))
            {
                return;
            }
            for (int i = 0; i < length; i++)
            {
                if ((dealNumber.A()[i] < '0') || (dealNumber.A()[i] > '9'))
                {
                    return;
                }
            }
            uint number;
            // Ten digits can still overflow. Example: "4294967296" fails TryParse and is dropped,
            // and 0 is rejected too.
            if (!uint.TryParse(dealNumber.A(), NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out number))
            {
                return;
            }
            if (number == 0u)
            {
                return;
            }
            Yd.A(null, Tutorials.Localizer.D("Game_GameNumberNote")?.A(), new WindowInput.DialogCallback(OnGameNumberConfirmed));
        }
        public void OnGameNumberConfirmed(WindowInput.DialogChoice choice)
        {
            uint number;
            // The text is parsed again with the same nonzero rule, because the confirmation
            // callback gets only the dialog choice.
            if (!uint.TryParse(dealNumber.A(), NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out number))
            {
                return;
            }
            if (number == 0u)
            {
                return;
            }
            game.bvp(false).C().A(number);
        }
        /// <summary>
        /// Each of these three methods switches Yd to a MainMenuScreen state.
        /// </summary>
        public void ShowInGameRules()
        {
            Yd.A(App.Options.MainMenuScreen.StateHelp, null);
        }
        public void ShowTutorial()
        {
            Yd.A(App.Options.MainMenuScreen.StateScores, null);
        }
        public void ShowHelpHint()
        {
            Yd.A(App.Options.MainMenuScreen.StateStats, null);
        }
        public void UpdateViewport()
        {
            if (Platform2.IsMobileDetected())
            {
                return;
            }
            // The viewport is recomputed only when Yd.n() is true and the state is StateMain;
            // otherwise the previous value stays.
            if (!Yd.n() || (Yd.h() != App.Options.MainMenuScreen.StateMain))
            {
                return;
            }
            // On desktop, the game is drawn inside PreviewBox shrunk by a 4-unit margin on each
            // side. The result is scaled from a 640x480 design space to the actual size. For
            // example, with X=100 on a 1280-wide target, X becomes 100*1280/640 = 200.
            MenuItem button = PreviewBox;
            if (Platform2.IsMobileDetected())
            {
                button = MobilePreviewBox;
            }
            if (button == null)
            {
                return;
            }
            Dimension bounds = button.x();
            int left = (int)bounds.X;
            int top = (int)bounds.Y;
            int right = (int)bounds.bav;
            int bottom = (int)bounds.baw;
            int margin = 4;
            int x = left + margin;
            int y = top + margin;
            // Example: a box from 100 to 300 gives a width of 300 - 100 - 8 = 192, which becomes
            // 192 × 1280 / 640 = 384 on a 1280-wide target. Multiplying before dividing keeps
            // integer precision, and the result truncates.
            int width = right - left - margin - margin;
            int height = bottom - top - margin - margin;

            viewport.X = x;
            viewport.Y = y;
            viewport.Width = width;
            viewport.Height = height;
            viewport.X *= aqj.QB.A().W;
            viewport.Y *= aqj.QB.A().H;
            viewport.Width *= aqj.QB.A().W;
            viewport.Height *= aqj.QB.A().H;
            viewport.X /= 640;
            viewport.Y /= 480;
            viewport.Width /= 640;
            viewport.Height /= 480;
            viewport.MinDepth = 0f;
            viewport.MaxDepth = 1f;
        }
        ///<summary>
        /// 	<para> Overridable function called before the scene is deactivated.</para>
        ///</summary>
        public override void OnLeave()
        {
        }
        private void UpdateRulesButton(int? tutorial)
        {
            // A null argument gives the rules label; any value gives the tutorial label.
            if (!tutorial.HasValue)
            {
                RulesButton.C("InGame_Rules");
            }
            else
            {
                RulesButton.C("Help_Tutorial");
            }
            // On phones where aqj.al() is true, null restores both captured bounds. A value sets
            // HelpButton's width to the captured width minus 20 and moves RulesButton 20 to the
            // left while widening it by 20.
            if (Platform2.IsPhoneDetected() && aqj.al())
            {
                if ((RulesButton != null) && (HelpButton != null) && (rulesButtonBounds.HasValue) && (helpButtonBounds.HasValue))
                {
                    if (!tutorial.HasValue)
                    {
                        MenuItem rules = RulesButton;
                        Dimension bounds = rulesButtonBounds.Value;
                        rules.a(ref bounds);
                        MenuItem help = HelpButton;
                        bounds = helpButtonBounds.Value;
                        help.a(ref bounds);
                    }
                    else
                    {
                        HelpButton.c(helpButtonBounds.Value.W - 20f);
                        RulesButton.b(rulesButtonBounds.Value.X - 20f);
                        RulesButton.c(rulesButtonBounds.Value.W + 20f);
                    }
                }
            }
        }

        ///<summary>
        /// 	<para> Called when a draw pass is necessary.</para>
        ///</summary>
        ///<param name="pass"> Draw pass value. </param>
        public override void OnGameStateChanged(Message pass)
        {
            // Drawing happens only for pass Yc and only on desktop.
            if (pass != Message.Yc)
            {
                return;
            }
            if (Platform2.IsMobileDetected())
            {
                return;
            }
            // The viewport is set before drawing and restored afterwards with aR(), and the game
            // draw is bracketed by P().A(true) and P().C().
            aqj.Qb.A(ref viewport);
            game.P().A(true);
            DrawGame();
            game.P().C();
            aqj.Qb.aR();
            if (AutoplayChoice != null)
            {
                // The autoplay choice is drawn again on top of the game when Yd.n() is true,
                // Yd.af() is false and AutoplayChoice.Bt() holds. The earlier Qb state is restored
                // only when G(true) returned true.
                if (Yd.n() && !Yd.af() && AutoplayChoice.Bt())
                {
                    bool restore = aqj.Qb.G(true);
                    aqj.Qb.k();
                    AutoplayChoice.TryReleaseCheck();
                    aqj.Qb.L();
                    if (restore)
                    {
                        aqj.Qb.aK();
                    }
                }
            }
        }
        private void DrawGame()
        {
            if (Platform2.IsMobileDetected())
            {
                return;
            }
            DrawLayout();
        }
        /// <summary>
        ///     Draw solitaire.
        /// </summary>
        private void DrawLayout()
        {
            if ( ((gen == null) || (layout == null)))
            {
                return;
            }
            // When aSE.k() holds, the drawing is bracketed by aI() before and ai() after.
            if (game.bvp(false).C().aSE != null)
            {
                if (game.bvp(false).C().aSE.k())
                {
                    game.g().aI();
                }
            }
            game.g().aj();

            // Drawing order is deck (if ShowDeck), waste (if ShowWaste), aKF, aKd, aKe and aKE.
            // aKD is drawn last, and only when ShowReserve > 0.
            if (layout.aKb.ShowDeck)
            {
                game.g().A(layout.aKC);
            }
            if (layout.aKb.ShowWaste)
            {
                game.g().A(layout.aKc);
            }
            int i = 0;
            while (i < layout.aKF.A())
            {
                game.g().A(layout.aKF.a(i));
                i++;
            }
            i = 0;
            while (i < layout.aKd.A())
            {
                game.g().A(layout.aKd.a(i));
                i++;
            }
            i = 0;
            while (i < layout.aKe.A())
            {
                game.g().A(layout.aKe.a(i));
                i++;
            }
            i = 0;
            while (i < layout.aKE.A())
            {
                game.g().A(layout.aKE.a(i));
                i++;
            }
            if (layout.aKb.ShowReserve > 0)
            {
                i = 0;
                while (i < layout.aKD.A())
                {
                    game.g().A(layout.aKD.a(i));
                    i++;
                }
            }
            game.g().aK();
            if (game.bvp(false).C().aSE != null)
            {
                if (game.bvp(false).C().aSE.k())
                {
                    game.g().ai();
                }
            }
        }
        private void PrepareContent()
        {
            if (Platform2.IsMobileDetected())
            {
                return;
            }
            // isStarting is public and is cleared again on every path below.
            if (isStarting)
            {
                return;
            }
            isStarting = true;
            // If the ajX file checks out, nothing more is done. Otherwise the ajw file is tried,
            // and deleted if it fails.
            GenClass.LabeledText content = gen.A(GenClass.bcm.ajX, false);
            if (gen.e(content.Text))
            {
                isStarting = false;
                return;
            }
            Log.e("Content file not ok: " + content);

            content = gen.A(GenClass.bcm.ajw, false);
            if (FileStorage.g(content.Text, false))
            {
                if (gen.e(content.Text))
                {
                    isStarting = false;
                    return;
                }
                Log.C("Layout not ok: " + content);

                //	remove the layout if failed
                FileStorage.F(content.Text, true);
            }


            // A "preparing" message is shown only when Yd.n() is true and Yd.af() is false.
            if (Yd.n() && !Yd.af())
            {
                Yd.b(null, Tutorials.Localizer.D("Game_PreparingSnapshot")?.A());
                aqj.U();
                Yd.ak();
            }
            // The current mode and speed are saved so the run below cannot change them.
            int savedMode = game.bvp(false).C().art.bA();
            int savedSpeed = (int)game.bvp(false).C().art.bc();

            game.bvp(false).C().A(gen.CurrentGame, false, 1u);
            // Steps gen.bP() while game.Q().d() holds, for at most 2 seconds of wall-clock time.
            // On timeout it logs and calls game.Q().bvm().
            DateTime deadline = DateTime.Now.AddSeconds(2.0);
            int savedState = aqj.W();
            while (game.Q().d() && DateTime.Now < deadline)
            {
                gen.bP();
                aqj.A(savedState);
            }
            aqj.a(savedState);
            if (DateTime.Now >= deadline)
            {
                Log.e("Warning: animations not completed");
                game.Q().bvm();
            }
            // After the event, the saved mode and speed are restored.
            game.L().A(GameMenu.GameEventKind.akL);
            game.bvp(false).C().art.A(savedMode, 1, 0);
            game.bvp(false).C().art.h(savedSpeed);
            GenClass.LabeledText defaultLayout = gen.A(GenClass.bcm.ajw, true);

            // The ajW file, if present, is copied to the ajw path.
            content = gen.A(GenClass.bcm.ajW, false);
            if (FileStorage.g(content.Text, false))
            {
                FileStorage.C(content.Text, defaultLayout.Text, false);
            }

            game.bvp(false).C().n();
            isStarting = false;
        }
        public void ReleaseLayout()
        {
            // The layout is released through gen when both exist. All caches are then cleared, so
            // the next ChooseLayout and Enter read their files again.
            if (layout != null)
            {
                if (gen != null)
                {
                    gen.ClearGameState(layout);
                }
            }
            layout = null;
            layoutSource = 0;
            layoutFile = null;
            savedSeed = null;
            savedSeedFile = null;
        }
    }
}

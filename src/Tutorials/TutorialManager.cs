/*
 * Runs a step-by-step tutorial overlay on top of the running game. TryBegin, Update and
 * HandleButton move a TutorialState machine through intro, playing, rules, completed, mode choice
 * and ended, and SetPendingAction queues a transition that TryBegin or the next Update consumes.
 * ShowPopup lays out a message box and up to three buttons in a 640 by 480 area, using sizes that
 * LayoutPanels picks per platform. Draw paints them as nine-slice panels cut from the Overlay
 * texture. HandleConfirm and HandleNavigate hit-test the pointer against the same button
 * rectangles, and OpenOtherTutorials starts a recorded tutorial through the replay player from the
 * main menu.
 */
using System.Collections.Generic;

using Common;
using App.Options;
using App.Pictures;

namespace Tutorials
{
    public class TutorialManager
    {
        /// <summary>
        /// Matches the literal 3 that sizes buttonRects and buttonLabels and bounds the
        /// label-clearing loops; ShowPopup never sets buttonCount above it.
        /// </summary>
        public const int MaxButtons = 3;

        private GameBoard board;

        private GameSession game;

        /// <summary>
        /// Game data read for the current game, its game state and game lookups by index or code.
        /// </summary>
        private Solitaire.Core.GenClass gen;

        /// <summary>
        /// Wrap width passed to text measurement in ShowPopup; it bounds the popup's text column
        /// before padding is added.
        /// </summary>
        private float textWidth;

        /// <summary>
        /// Gap between the lowest button and the popup's bottom edge, and half of it separates
        /// stacked mobile buttons.
        /// </summary>
        private float buttonMargin;

        /// <summary>
        /// Horizontal inset of the message inside the popup; ShowPopup adds three of these to the
        /// text width.
        /// </summary>
        private float paddingX;

        private float paddingY;

        /// <summary>
        /// Mobile button size used when board.al() is true; only set on mobile, zero otherwise
        /// after Reset.
        /// </summary>
        private float landscapeButtonWidth;

        private float landscapeButtonHeight;

        /// <summary>
        /// Mobile button size used when board.al() is false.
        /// </summary>
        private float portraitButtonWidth;

        private float portraitButtonHeight;

        /// <summary>
        /// Text scales are applied to game.j() both for measuring and drawing, so both must use the
        /// same one for the wrapped text to fit.
        /// </summary>
        private Microsoft.Xna.Framework.Vector2 landscapeTextScale;

        private Microsoft.Xna.Framework.Vector2 portraitTextScale;

        /// <summary>
        /// Desktop button width; ShowPopup multiplies it by board.QB.tQ, while the height is used
        /// as is.
        /// </summary>
        private float desktopButtonWidth;

        private float desktopButtonHeight;

        private Microsoft.Xna.Framework.Vector2 desktopTextScale;

        private TutorialStep currentStep;

        /// <summary>
        /// Emptied by Reset; AdvanceStep and ShowCurrentStep index into it.
        /// </summary>
        private List<TutorialStep> steps;

        /// <summary>
        /// AdvanceStep increments before showing, so from a fresh Reset the first step it shows is
        /// index 1.
        /// </summary>
        private int stepIndex;

        /// <summary>
        /// Popup box in the 640 by 480 layout space, written by ShowPopup and read by Draw.
        /// </summary>
        private Engine.Dimension popupRect;

        /// <summary>
        /// Set through SetHighlight; HighlightTargets fills it with a box around game pieces.
        /// </summary>
        private Engine.Dimension highlightRect;

        /// <summary>
        /// Gate checked by Update, Draw, the input handlers and IsPopupVisible; when false they do
        /// nothing or report not handled.
        /// </summary>
        private bool active;

        /// <summary>
        /// Queued transition: 1 is taken by TryBegin to start playing, 2 by Update to start
        /// playing, 3 by Update to enter the intro and then become 2, and 4 makes the intro's OK
        /// button hand over to 2.
        /// </summary>
        private sbyte pendingAction;

        /// <summary>
        /// Value of board.QK when the current Playing phase began; Update waits until QK passes it
        /// by 0.5.
        /// </summary>
        private double stateStartTime;

        private bool popupVisible;

        private bool highlightEnabled;

        /// <summary>
        /// Number of live entries in buttonRects and buttonLabels, 0 to 3; drawing and hit-testing
        /// loop only over this many.
        /// </summary>
        private int buttonCount;

        private Engine.Dimension[] buttonRects;

        public TutorialState State;

        /// <summary>
        /// Parallel to buttonRects: label i is drawn centred in rectangle i.
        /// </summary>
        private LocalizedText[] buttonLabels;

        /// <summary>
        /// Text drawn inside the popup; ShowPopup keeps its own copy unless given this same object.
        /// </summary>
        public LocalizedText Message;

        /// <summary>
        /// Texture holding the panel art; loaded on demand by EnsureOverlayReady and released by
        /// ReleaseOverlay.
        /// </summary>
        public ManagedTexture Overlay;

        /// <summary>
        /// Same object as Overlay, not a separate texture.
        /// </summary>
        public ManagedTexture Pointer => this.Overlay;

        /// <summary>
        /// Half of the texture coordinate range; DrawPanel uses the same 0.5 literal for the
        /// panel's far UV corner.
        /// </summary>
        private const float HalfU = 0.5f;

        private const float HalfV = 0.5f;

        /// <summary>
        /// Game index of the tutorial to replay; -1 after Reset, set by OpenOtherTutorials and read
        /// by OnMenuChoice.
        /// </summary>
        private int otherTutorialIndex;

        /// <summary>
        /// Opaque white reused by DrawPanel when alpha is exactly 1, instead of constructing a new
        /// colour.
        /// </summary>
        private readonly Engine.ColourRGBA white;

        /// <summary>
        /// The arrays are allocated before Reset writes into them, and board must be assigned
        /// before Reset because LayoutPanels reads board.QB.
        /// </summary>
        public TutorialManager(GameSession session)
        {
            this.buttonRects = new Engine.Dimension[3];
            this.buttonLabels = new LocalizedText[3];
            this.white = new Engine.ColourRGBA(1f, 1f, 1f, 1f);
            game = session;
            Common.Log.B(this.game != null, "No game.");
            gen = session.K();
            Common.Log.B(this.gen != null, "No gen.");
            board = this.game.e();
            this.Overlay = new ManagedTexture(board, null, false);
            this.Reset();
        }

        /// <summary>
        /// Returns to Idle with no popup and no steps. The layout fields are zeroed and then
        /// immediately recomputed by LayoutPanels, so only the set for the other platform stays
        /// zero. The Overlay texture is not touched here.
        /// </summary>
        public void Reset()
        {
            State = TutorialState.Idle;
            for (int i = 0; i < 3; i++)
            {
                this.buttonLabels[i] = null;
            }
            this.Message = null;
            active = false;
            pendingAction = 0;
            stateStartTime = 0;
            popupVisible = false;
            highlightEnabled = false;
            buttonCount = 0;
            textWidth = 0f;
            buttonMargin = 0f;
            paddingX = 0f;
            paddingY = 0f;
            landscapeButtonWidth = 0f;
            landscapeButtonHeight = 0f;
            portraitButtonWidth = 0f;
            portraitButtonHeight = 0f;
            landscapeTextScale = Microsoft.Xna.Framework.Vector2.Zero;
            portraitTextScale = Microsoft.Xna.Framework.Vector2.Zero;
            desktopButtonWidth = 0f;
            desktopButtonHeight = 0f;
            desktopTextScale = Microsoft.Xna.Framework.Vector2.Zero;
            // Must follow the zeroing above, or the sizes would stay zero and popups would
            // collapse.
            this.LayoutPanels();
            currentStep = null;
            steps = new List<TutorialStep>();
            stepIndex = 0;
            // -1 marks that no other tutorial has been chosen yet.
            otherTutorialIndex = -1;
        }

        /// <summary>
        /// Chooses one of three size profiles: tablet, phone or desktop. Mobile sets both the
        /// landscape and portrait sets and returns early; desktop sets only the desktop set. Each
        /// text scale is then passed by reference to board.QB.A before use.
        /// </summary>
        public void LayoutPanels()
        {
            if (Platform2.IsMobileDetected())
            {
                if (Platform2.IsTabletDetected())
                {
                    LayoutHelper.A(ref this.landscapeTextScale, 1.6f, 1.2f);
                    LayoutHelper.A(ref this.portraitTextScale, 1.4f, 1.6f);
                    this.textWidth = 320f;
                    this.landscapeButtonWidth = 110f;
                    this.landscapeButtonHeight = 30f;
                    this.portraitButtonWidth = 120f;
                    this.portraitButtonHeight = 40f;
                    this.buttonMargin = 10f;
                    this.paddingX = 14f;
                    this.paddingY = 14f;
                }
                else
                {
                    LayoutHelper.A(ref this.landscapeTextScale, 2.5f, 1.7f);
                    LayoutHelper.A(ref this.portraitTextScale, 1.7f, 2.1f);
                    this.textWidth = 400f;
                    this.landscapeButtonWidth = 160f;
                    this.landscapeButtonHeight = 40f;
                    this.portraitButtonWidth = 130f;
                    this.portraitButtonHeight = 50f;
                    this.buttonMargin = 10f;
                    this.paddingX = 14f;
                    this.paddingY = 14f;
                }
                // Both mobile scales go through board.QB.A because either may be used later
                // depending on board.al().
                this.board.QB.A(ref this.landscapeTextScale);
                this.board.QB.A(ref this.portraitTextScale);
                return;
            }
            LayoutHelper.A(ref this.desktopTextScale, 1.1f, 1.1f);
            this.textWidth = 260f;
            this.desktopButtonWidth = 110f;
            this.desktopButtonHeight = 30f;
            this.buttonMargin = 10f;
            this.paddingX = 10f;
            this.paddingY = 10f;
            this.board.QB.A(ref this.desktopTextScale);
        }

        /// <summary>
        /// Starts the tutorial on a first play or when action 1 is pending. Guards run in order: a
        /// visible main menu screen other than the in-game one, D(false).af(),
        /// CanShowTutorial(false), and, with nothing pending, a non-zero play count. For example,
        /// NumPlays 0 with nothing pending sets NumPlays to 1 and shows the intro with OK and
        /// Cancel; a later call then fails on NumPlays 1.
        /// </summary>
        public bool TryBegin()
        {
            if (this.game.D(false).n() && this.game.D(false).h() != MainMenuScreen.StateInGame)
            {
                return false;
            }
            if (this.game.D(false).af())
            {
                return false;
            }
            if (!this.CanShowTutorial(false))
            {
                return false;
            }
            if (this.pendingAction == 0 && this.game.B(false).F().GameOptions.NumPlays != 0u)
            {
                return false;
            }
            // NumPlays is unsigned, so this only matches zero; it records the play so the
            // first-play intro shows once.
            if (this.game.B(false).F().GameOptions.NumPlays <= 0)
            {
                this.game.B(false).F().GameOptions.NumPlays = 1u;
            }
            // Pending action 1 skips the intro and starts the timed Playing phase directly.
            if (this.pendingAction == 1)
            {
                this.active = true;
                this.State = TutorialState.Playing;
                this.stateStartTime = this.board.QK;
                this.pendingAction = 0;
            }
            else
            {
                // Any other pending value, or an already running tutorial, refuses to start.
                if (this.pendingAction != 0 || this.active)
                {
                    return false;
                }
                this.active = true;
                // State is set before ShowPopup because ShowPopup reads it to pick button labels;
                // ShowingIntro gets the OK/Cancel pair.
                this.State = TutorialState.ShowingIntro;
                this.EnsureOverlayReady();
                this.Message = new LocalizedText(Localizer.A("Tutorials_FirstGameMessage", this.gen.BM()));
                // okMode 1 and cancelMode 1 give two buttons, OK and Cancel, centred, with no
                // target.
                this.ShowPopup(this.Message, 1, 1, PopupAlignment.Center, -1);
                this.EnsureOverlayReady();
            }
            // Reached only by the two starting paths, so any successful start leaves nothing
            // pending.
            this.pendingAction = 0;
            return true;
        }

        /// <summary>
        /// Stores the queued transition; see pendingAction for the meaning of each value.
        /// </summary>
        public void SetPendingAction(sbyte action)
        {
            this.pendingAction = action;
        }

        public void A(sbyte action) => SetPendingAction(action);

        public bool A(bool allowPending) => CanShowTutorial(allowPending);

        /// <summary>
        /// True when game.m().a() holds; when allowPending is set it is also true if game.M().K()
        /// is above zero. TryBegin passes false, so only the first test applies there.
        /// </summary>
        public bool CanShowTutorial(bool allowPending)
        {
            if (this.game.m().a())
            {
                return true;
            }
            if (allowPending && this.game.M().K() > 0)
            {
                return true;
            }
            return false;
        }

        public bool IsActive()
        {
            return this.active;
        }

        public bool b() => IsActive();

        public void C() => Deactivate();

        /// <summary>
        /// Leaves State as it is; each activation path sets State itself.
        /// </summary>
        public void Deactivate()
        {
            this.active = false;
            this.ReleaseOverlay();
        }

        /// <summary>
        /// The hint in a normal game: the hint planner's moves show as in assisted play, but the
        /// game is not marked as a tutorial game.
        /// </summary>
        public void ShowHints()
        {
            this.active = true;
            // Completed makes Update forward to game.m().e() and Draw to game.m().f() instead of
            // drawing the popup.
            this.State = TutorialState.Completed;
            this.EnsureOverlayReady();
            this.game.m().C();
        }

        public void c() => ResumePlaying();

        /// <summary>
        /// Restarts the Playing timer, so Update waits another 0.5 of board.QK before leaving
        /// Playing again; does nothing when inactive.
        /// </summary>
        public void ResumePlaying()
        {
            if (!this.active)
            {
                return;
            }
            this.State = TutorialState.Playing;
            this.stateStartTime = this.board.QK;
            this.pendingAction = 0;
        }

        /// <summary>
        /// Only Completed or ChoosingMode may finish; it calls game.m().F() but changes neither
        /// State nor active.
        /// </summary>
        public bool TryFinish()
        {
            if (!this.active)
            {
                return false;
            }
            if (this.State != TutorialState.Completed && this.State != TutorialState.ChoosingMode)
            {
                return false;
            }
            this.game.m().F();
            return true;
        }

        /// <summary>
        /// The recorded-tutorial player opens and closes the overlay under these names.
        /// </summary>
        public bool Open() => EnsureOverlayReady();

        /// <summary>
        /// Returns true without loading anything when the tutorial is inactive and the replay
        /// player is not playing. Otherwise it loads the texture only if none is held, and fails
        /// when that load fails or game.m().B() returns false. If a texture is already held,
        /// game.m().B() still decides the result.
        /// </summary>
        public bool EnsureOverlayReady()
        {
            if (!this.active && (!this.game.R().IsPlaying()))
            {
                return true;
            }
            if ((!this.Overlay.HasTexture() && !this.Overlay.LoadTexture("Content/Solitaire/Misc/Tutorials.png", true, ManagedTexture.AlphaType.FileAlpha)) || !this.game.m().B())
            {
                return false;
            }
            return true;
        }

        public void Close() => ReleaseOverlay();

        /// <summary>
        /// Calls game.m().b() first, then drops the texture; the next EnsureOverlayReady reloads
        /// it.
        /// </summary>
        public void ReleaseOverlay()
        {
            this.game.m().b();
            this.Overlay.Release();
        }

        /// <summary>
        /// Per-frame step. Pending actions 2 and 3 are applied first, then the current State is
        /// advanced. Playing waits for the delay, then moves to Completed or ShowingRules and marks
        /// the game as a tutorial game. Completed forwards to game.m().e() every frame.
        /// </summary>
        public void Update()
        {
            if (this.pendingAction == 0 && !this.active)
            {
                return;
            }
            if (this.pendingAction == 2)
            {
                this.active = true;
                this.State = TutorialState.Playing;
                this.stateStartTime = this.board.QK;
                this.pendingAction = 0;
            }
            else if (this.pendingAction == 3)
            {
                this.active = true;
                this.State = TutorialState.ShowingIntro;
                this.EnsureOverlayReady();
                this.pendingAction = 2;
            }
            if (!this.active)
            {
                return;
            }
            switch (this.State)
            {
                case TutorialState.Playing:
                {
                    // Example: stateStartTime 10.0 stays here at QK 10.4 and continues at 10.6;
                    // game.Q().d() being true also holds the state.
                    if (!(this.board.QK > this.stateStartTime + 0.5) || this.game.Q().d())
                    {
                        return;
                    }
                    // Called for its side effect of loading the overlay; its result is not
                    // checked.
                    this.EnsureOverlayReady();
                    if (this.game.m().a())
                    {
                        this.State = TutorialState.Completed;
                        this.game.m().C();
                    }
                    else
                    {
                        // The logged message reports the game; the ShowingRules state is entered
                        // without a popup, and popups come later from AdvanceStep.
                        this.ReportMissingTutorial();
                        this.State = TutorialState.ShowingRules;
                    }
                    // Set on both outcomes, once per Playing phase, since the state changes right
                    // after.
                    this.gen.CurrentGameState.aKb.TutorialGame = true;
                    return;
                }
                case TutorialState.Completed:
                {
                    this.game.m().e();
                    break;
                }
            }
        }

        /// <summary>
        /// Maps a button index to an action. In ChoosingMode the index depends on how many buttons
        /// ShowPopup laid out; elsewhere 0 is OK or advance and 1 is cancel. Indexes that match
        /// nothing fall back to choice 2 in ChoosingMode and are ignored otherwise.
        /// </summary>
        public void HandleButton(int button)
        {
            if (this.State == TutorialState.ChoosingMode)
            {
                // Default 2 makes any unmatched index behave like the menu button.
                sbyte choice = 2;
                // aKB true means two buttons (Normal, Menu): 0 becomes 1 and 1 becomes 2;
                // otherwise three buttons (Assisted, Normal, Menu) map 0, 1, 2 to themselves. This
                // must mirror the labels chosen in ShowPopup.
                if (this.gen.CurrentGameState.aKB)
                {
                    if (button == 0)
                        choice = 1;
                    if (button == 1)
                        choice = 2;
                }
                else
                {
                    if (button == 0)
                        choice = 0;
                    if (button == 1)
                        choice = 1;
                    if (button == 2)
                        choice = 2;
                }
                // Both game choices first tear down the tutorial and call game.L().A(null).
                if (choice == 0 || choice == 1)
                {
                    this.game.bvp(false).C().A(0);
                    this.State = TutorialState.Ended;
                    this.active = false;
                    this.ClearPopup();
                    this.ReleaseOverlay();
                    this.game.L().A(null);
                    this.ClearPopup();
                }
                // Assisted play then re-enters Playing with action 1 pending; the overlay just
                // released is loaded again by Update's Playing branch.
                if (choice == 0)
                {
                    this.State = TutorialState.Playing;
                    this.stateStartTime = this.board.QK;
                    this.active = true;
                    this.pendingAction = 1;
                }
                // The menu choice leaves State as ChoosingMode, but with active false Update and
                // Draw ignore it.
                if (choice == 2)
                {
                    this.ClearPopup();
                    this.game.L().A(GameMenu.GameEventKind.akM);
                    this.game.bvp(false).C().n();
                    this.active = false;
                    this.ClearPopup();
                    this.ReleaseOverlay();
                    this.game.D(false).A(Localizer.D("Tutorials_ReturnMenu"));
                }
                return;
            }
            if (button == 0)
            {
                if (this.State == TutorialState.ShowingIntro)
                {
                    // With action 4 pending, OK hands over to the next Update via action 2 instead
                    // of starting Playing here.
                    if (this.pendingAction == 4)
                    {
                        this.ClearPopup();
                        this.pendingAction = 2;
                        this.active = false;
                    }
                    else
                    {
                        this.ClearPopup();
                        this.State = TutorialState.Playing;
                        this.stateStartTime = this.board.QK;
                    }
                    return;
                }
                else
                {
                    if (this.State == TutorialState.ShowingRules)
                    {
                        // A false result means the step list is exhausted past its end message, so
                        // the tutorial ends.
                        if (!this.AdvanceStep())
                        {
                            this.State = TutorialState.Ended;
                            this.active = false;
                            this.ClearPopup();
                            this.ReleaseOverlay();
                            return;
                        }
                    }
                }
                return;
            }
            // Cancel in any non-choosing state deactivates without changing State.
            if (button == 1)
            {
                this.active = false;
                this.ClearPopup();
                this.ReleaseOverlay();
            }
        }

        /// <summary>
        /// Deactivate does not clear popupVisible, so the active check keeps a stale flag from
        /// reporting a visible popup.
        /// </summary>
        public bool IsPopupVisible()
        {
            if (!this.IsActive())
            {
                return false;
            }
            return this.popupVisible;
        }

        /// <summary>
        /// Clearing buttonCount is enough to hide and disable the buttons, since drawing and
        /// hit-testing loop only up to it; rectangles and the highlight are kept.
        /// </summary>
        public void ClearPopup()
        {
            this.popupVisible = false;
            this.buttonCount = 0;
            for (int i = 0; i < 3; i++)
            {
                this.buttonLabels[i] = null;
            }
            this.Message = null;
        }

        /// <summary>
        /// Stores edges as position plus size: width is right minus left and height bottom minus
        /// top.
        /// </summary>
        public void SetHighlight(bool enabled, float left, float top, float right, float bottom)
        {
            this.highlightEnabled = enabled;
            this.highlightRect.X = left;
            this.highlightRect.Y = top;
            this.highlightRect.W = right - left;
            this.highlightRect.H = bottom - top;
        }

        /// <summary>
        /// Lays out the message box and buttons for one popup. The text is measured at the current
        /// platform scale, widened so the buttons fit, padded, then placed by alignment and clamped
        /// into 640 by 480. Buttons sit on a bottom row, or are stacked on mobile when there are
        /// three. The targetKind lookup reads the position of a game piece or group.
        /// </summary>
        public void ShowPopup(LocalizedText text, sbyte okMode, sbyte cancelMode, PopupAlignment alignment, int targetKind = -1)
        {
            // Null or empty text hides the popup instead of showing an empty box.
            if (text == null || TextExtensions.IsEmptyText(text))
            {
                this.ClearPopup();
                return;
            }
            // Passing this.Message itself keeps it; any other text is rebuilt from its string into
            // a new LocalizedText.
            if (!ReferenceEquals(text, this.Message))
            {
                this.Message = new LocalizedText(text.GetText());
            }
            this.popupVisible = true;
            this.buttonCount = 0;
            // In mode choice the labels come from the game state and okMode and cancelMode are
            // ignored.
            if (this.State == TutorialState.ChoosingMode)
            {
                if (this.gen.CurrentGameState.aKB)
                {
                    this.buttonLabels[0] = Localizer.D("Tutorials_ButtonNormalGame");
                    this.buttonLabels[1] = Localizer.D("Tutorials_ButtonMenu");
                    this.buttonCount = 2;
                }
                else
                {
                    this.buttonLabels[0] = Localizer.D("Tutorials_ButtonAssistedGame");
                    this.buttonLabels[1] = Localizer.D("Tutorials_ButtonNormalGame");
                    this.buttonLabels[2] = Localizer.D("Tutorials_ButtonMenu");
                    this.buttonCount = 3;
                }
            }
            else
            {
                // Cancel only counts when OK is also present: (1,1) gives 2 buttons, (1,0) or
                // (2,0) gives 1, and okMode 0 gives none.
                if (okMode != 0 && cancelMode != 0)
                {
                    this.buttonCount = 2;
                }
                else
                {
                    if (okMode != 0)
                    {
                        this.buttonCount = 1;
                    }
                    else
                    {
                        this.buttonCount = 0;
                    }
                }
                // okMode 2 labels the single button "End", as used for the end-of-rules message.
                if (okMode != 2)
                {
                    this.buttonLabels[0] = Localizer.D("Common_ButtonOk");
                }
                else
                {
                    this.buttonLabels[0] = Localizer.D("Tutorials_ButtonEnd");
                }
                this.buttonLabels[1] = Localizer.D("Popup_Cancel");
            }
            this.game.j().A(1f, 1f, 1f, 1f);
            // Applies the same platform text scale that Draw uses, so the measured size matches
            // what is drawn.
            this.FocusCamera(null, 0f);
            float textW;
            float textH;
            int lineCount;
            bool truncated;
            // Measures the message wrapped to textWidth and at most 480 high; textW and textH
            // receive the wrapped size.
            this.game.j().A(0f, 0f, this.textWidth, 480f, FontFace.Alignment.aZc, FontFace.RenderAlign.aZE, this.Message, false, 0, null, out textW, out textH, out lineCount, out truncated);
            float buttonWidth;
            float buttonHeight;
            if (Platform2.IsMobileDetected())
            {
                // board.al() true picks the landscape sizes, false the portrait ones.
                if (this.board.al())
                {
                    buttonWidth = this.landscapeButtonWidth;
                    buttonHeight = this.landscapeButtonHeight;
                }
                else
                {
                    buttonWidth = this.portraitButtonWidth;
                    buttonHeight = this.portraitButtonHeight;
                }
            }
            else
            {
                buttonWidth = this.desktopButtonWidth * this.board.QB.tQ;
                buttonHeight = this.desktopButtonHeight;
            }
            if (Platform2.IsMobileDetected() && this.State == TutorialState.ChoosingMode)
            {
                // Mode-choice labels are longer; for example a phone landscape button of 160
                // becomes 240.
                buttonWidth *= 1.5f;
            }
            // Widens the text column so the row of buttons fits. With three desktop buttons of
            // width 110, a text narrower than 341 is widened to 363. Three buttons on mobile skip
            // every branch because they are stacked instead.
            if (this.buttonCount == 3 && !Platform2.IsMobileDetected() && textW < buttonWidth * 3.1f)
            {
                textW = buttonWidth * 3.3f;
            }
            else
            {
                if (this.buttonCount == 2 && textW < buttonWidth * 2.1f)
                {
                    textW = buttonWidth * 2.2f;
                }
                else
                {
                    if (this.buttonCount == 1 && textW < buttonWidth * 1.1f)
                    {
                        textW = buttonWidth * 1.1f;
                    }
                }
            }
            // Three paddings in total give slack beyond the two insets Draw uses; for example
            // textW 363 with padding 10 gives width 393.
            this.popupRect.W = textW + this.paddingX * 3f;
            this.popupRect.H = textH + this.paddingY * 3f + buttonHeight + this.buttonMargin;
            if (this.buttonCount == 3 && Platform2.IsMobileDetected())
            {
                // Mobile three-button popups grow by two more rows for the stacked buttons.
                this.popupRect.H += (buttonHeight + this.buttonMargin / 2f) * 2f;
            }
            // Vertically centred on 240, the middle of the 480-high area, before clamping.
            this.popupRect.Y = 240f - this.popupRect.H / 2f;
            Microsoft.Xna.Framework.Vector3 targetPos = Microsoft.Xna.Framework.Vector3.Zero;
            float centreX;
            if (targetKind == 500)
            {
                targetPos = this.gen.CurrentGameState.aKc.Jk.Pos;
            }
            else
            {
                if (targetKind == 400)
                {
                    targetPos = this.gen.CurrentGameState.aKC.Jk.Pos;
                }
                else
                {
                    // For kind 600 the position is the mean over all aKD entries: two entries at x
                    // 2 and 6 give x 4.
                    if (targetKind == 600 && this.gen.CurrentGameState.aKD.A() > 0)
                    {
                        for (int i = 0; i < this.gen.CurrentGameState.aKD.A(); i++)
                        {
                            targetPos += this.gen.CurrentGameState.aKD.a(i).Jk.Pos;
                        }
                        targetPos.X /= this.gen.CurrentGameState.aKD.A();
                        targetPos.Y /= this.gen.CurrentGameState.aKD.A();
                        targetPos.Z /= this.gen.CurrentGameState.aKD.A();
                    }
                }
            }
            // Center puts the box's middle at x 320, Left its left edge at 80, Right its right
            // edge at 560.
            if (alignment == PopupAlignment.Center)
            {
                this.popupRect.X = 320f - this.popupRect.W / 2f;
            }
            else
            {
                if (alignment == PopupAlignment.Left)
                {
                    this.popupRect.X = 80f;
                }
                else
                {
                    if (alignment == PopupAlignment.Right)
                    {
                        this.popupRect.X = 560f - this.popupRect.W;
                    }
                }
            }
            // Right and bottom are clamped before left and top, so a box larger than the area ends
            // up at 0: width 700 first gives X -60, then 0.
            if (this.popupRect.X + this.popupRect.W > 640f)
            {
                this.popupRect.X = 640f - this.popupRect.W;
            }
            if (this.popupRect.X < 0f)
            {
                this.popupRect.X = 0f;
            }
            if (this.popupRect.Y + this.popupRect.H > 480f)
            {
                this.popupRect.Y = 480f - this.popupRect.H;
            }
            if (this.popupRect.Y < 0f)
            {
                this.popupRect.Y = 0f;
            }
            // Default row: every button sits buttonMargin above the popup's bottom edge.
            for (int i = 0; i < this.buttonCount; i++)
            {
                this.buttonRects[i].W = buttonWidth;
                this.buttonRects[i].H = buttonHeight;
                this.buttonRects[i].Y = this.popupRect.Y + this.popupRect.H - buttonHeight - this.buttonMargin;
            }
            centreX = this.popupRect.X + this.popupRect.W / 2f;
            if (this.buttonCount == 3)
            {
                if (Platform2.IsMobileDetected())
                {
                    // Stacked buttons are centred on x 320, the area's middle, not on the popup.
                    // Example: popup bottom 400, height 40, margin 10 gives tops 260, 305 and 350,
                    // so the last ends 10 above the bottom.
                    for (int i = 0; i < this.buttonCount; i++)
                    {
                        if (this.board.al())
                        {
                            this.buttonRects[i].W = 300f;
                        }
                        else
                        {
                            this.buttonRects[i].W = 220f;
                        }
                        this.buttonRects[i].H = buttonHeight;
                        this.buttonRects[i].X = 320f - this.buttonRects[i].W / 2f;
                        this.buttonRects[i].Y = this.popupRect.Y + this.popupRect.H - (buttonHeight + this.buttonMargin / 2f) * (3 - i) - this.buttonMargin / 2f;
                    }
                    return;
                }
                else
                {
                    // The middle button is centred and the outer two sit 10 units to either side
                    // of it.
                    this.buttonRects[1].X = centreX - this.buttonRects[0].W / 2f;
                    this.buttonRects[0].X = this.buttonRects[1].X - this.buttonRects[0].W - 10f;
                    this.buttonRects[2].X = this.buttonRects[1].X + this.buttonRects[0].W + 10f;
                }
            }
            else
            {
                if (this.buttonCount == 2)
                {
                    // The half-width terms reduce this to centre minus width minus 10 and centre
                    // plus 10, leaving a 20-unit gap split around the centre.
                    this.buttonRects[0].X = centreX - this.buttonRects[0].W / 2f - this.buttonRects[0].W / 2f - 10f;
                    this.buttonRects[1].X = centreX + this.buttonRects[0].W / 2f - this.buttonRects[0].W / 2f + 10f;
                }
                else
                {
                    if (this.buttonCount == 1)
                    {
                        this.buttonRects[0].X = centreX - this.buttonRects[0].W / 2f;
                    }
                }
            }
        }

        public void WrapText(LocalizedText text, float maxWidth) => FocusCamera(text, maxWidth);

        /// <summary>
        /// Applies the platform text scale to game.j(). When text and a positive maxWidth are
        /// given, it measures the text at that scale and shrinks only the X scale so the text fits.
        /// Example: width 300 against maxWidth 240 gives factor 0.8, turning a landscape X scale of
        /// 2.5 into 2.0.
        /// </summary>
        public void FocusCamera(LocalizedText text = null, float maxWidth = 0f)
        {
            if (Platform2.IsMobileDetected())
            {
                if (this.board.al())
                {
                    this.game.j().A(ref this.landscapeTextScale);
                }
                else
                {
                    this.game.j().A(ref this.portraitTextScale);
                }
            }
            else
            {
                this.game.j().A(ref this.desktopTextScale);
            }
            if (text != null && maxWidth > 0f)
            {
                float width = this.game.j().A(text?.GetText(), true);
                if (width > maxWidth)
                {
                    float scale = maxWidth / width;
                    if (Platform2.IsMobileDetected())
                    {
                        if (this.board.al())
                        {
                            this.game.j().A(this.landscapeTextScale.X * scale, this.landscapeTextScale.Y);
                            return;
                        }
                        this.game.j().A(this.portraitTextScale.X * scale, this.portraitTextScale.Y);
                        return;
                    }
                    this.game.j().A(this.desktopTextScale.X * scale, this.desktopTextScale.Y);
                }
            }
        }

        public void ValidateHighlight()
        {
            if (!this.active)
            {
                return;
            }
            if (this.State == TutorialState.Completed)
            {
                return;
            }
        }

        /// <summary>
        /// Draws the popup panel and the button panels first, then the message and labels on top.
        /// The text scale is re-applied as ShowPopup applied it, so wrapping matches the laid-out
        /// box. In Completed the drawing is handed to game.m().f() instead.
        /// </summary>
        public void Draw()
        {
            if (!this.active)
            {
                return;
            }
            if (this.State == TutorialState.Completed)
            {
                this.game.m().f();
                return;
            }
            // The result of board.Qb.g(true) decides whether board.Qb.aK() is called at the end.
            bool wasEnabled = this.board.Qb.g(true);
            this.board.Qb.k();
            if (this.popupVisible)
            {
                this.DrawPanel(ref this.popupRect, 1f);
            }
            for (int i = 0; i < this.buttonCount; i++)
            {
                this.DrawPanel(ref this.buttonRects[i], 1f);
            }
            this.board.Qb.L();
            this.game.j().a(1);
            this.game.j().A(1f, 1f, 1f, 1f);
            if (Platform2.IsMobileDetected())
            {
                if (this.board.al())
                {
                    this.game.j().A(ref this.landscapeTextScale);
                }
                else
                {
                    this.game.j().A(ref this.portraitTextScale);
                }
            }
            else
            {
                this.game.j().A(ref this.desktopTextScale);
            }
            if (this.popupVisible)
            {
                // The message is inset by padding on each side, inside a box that ShowPopup built
                // with three paddings of slack.
                this.game.j().A(this.popupRect.X + this.paddingX, this.popupRect.Y + this.paddingY, this.popupRect.W - this.paddingX - this.paddingX, this.popupRect.H - this.paddingY - this.paddingY, FontFace.Alignment.aZc, FontFace.RenderAlign.aZE, this.Message, true, 0);
            }
            for (int i = 0; i < this.buttonCount; i++)
            {
                // Labels are placed at the centre point of their button rectangle.
                float labelX = this.buttonRects[i].X + this.buttonRects[i].W / 2f;
                float labelY = this.buttonRects[i].Y + this.buttonRects[i].H / 2f;
                this.game.j().A(labelX, labelY, this.buttonLabels[i], false);
            }
            this.game.j().h();
            if (wasEnabled)
            {
                this.board.Qb.aK();
            }
        }

        public void DrawBackground([ParamTag] ref Engine.Dimension dim, float alpha) => DrawPanel(ref dim, alpha);

        /// <summary>
        /// Uses the top-left quarter of the overlay texture (UV 0 to 0.5), with 8-unit corners and
        /// edges taking 0.1 of UV from each side.
        /// </summary>
        public void DrawPanel([ParamTag] ref Engine.Dimension dim, float alpha = 1f)
        {
            ManagedTexture texture = this.Overlay;
            ref Engine.Dimension rect = ref dim;
            float u0 = 0f;
            float v0 = 0f;
            float u1 = 0.5f;
            float v1 = 0.5f;
            float cornerWidth = 8f;
            float cornerHeight = 8f;
            float edgeU = 0.1f;
            float edgeV = 0.1f;
            // Alpha exactly 1 reuses the cached white; any other value builds a tinted colour.
            Engine.ColourRGBA colour = alpha == 1f ? this.white : new Engine.ColourRGBA(1f, 1f, 1f, alpha);
            this.DrawFrame(texture, ref rect, u0, v0, u1, v1, cornerWidth, cornerHeight, edgeU, edgeV, ref colour);
        }

        /// <summary>
        /// Nine-slice draw: the rectangle is cut into a three by three grid. Corners keep the cw by
        /// ch size, edges stretch along one axis and the centre along both. The tint is set once,
        /// each slice sets bounds and then draws its UV sub-rectangle, and RefreshUv runs after the
        /// last slice. Example: width 100 with cw 8 gives an 84-wide middle column mapped to UV 0.1
        /// to 0.4.
        /// </summary>
        public void DrawFrame(ManagedTexture texture, [ParamTag] ref Engine.Dimension dim, float u0, float v0, float u1, float v1, float cornerWidth, float cornerHeight, float edgeU, float edgeV, [ParamTag] ref Engine.ColourRGBA col)
        {
            float cw = cornerWidth;
            float ch = cornerHeight;
            texture.SetTint(ref col);
            texture.SetBounds(dim.X, dim.Y, cw, ch);
            texture.DrawRectNoTint(u0, v0, u0 + edgeU, v0 + edgeV, false);
            texture.SetBounds(dim.X + cw, dim.Y, dim.W - cw - cw, ch);
            texture.DrawRectNoTint(u0 + edgeU, v0, u1 - edgeU, v0 + edgeV, false);
            texture.SetBounds(dim.X + dim.W - cw, dim.Y, cw, ch);
            texture.DrawRectNoTint(u1 - edgeU, v0, u1, v0 + edgeV, false);
            texture.SetBounds(dim.X, dim.Y + ch, cw, dim.H - ch - ch);
            texture.DrawRectNoTint(u0, v0 + edgeV, u0 + edgeU, v1 - edgeV, false);
            texture.SetBounds(dim.X + cw, dim.Y + ch, dim.W - cw - cw, dim.H - ch - ch);
            texture.DrawRectNoTint(u0 + edgeU, v0 + edgeV, u1 - edgeU, v1 - edgeV, false);
            texture.SetBounds(dim.X + dim.W - cw, dim.Y + ch, cw, dim.H - ch - ch);
            texture.DrawRectNoTint(u1 - edgeU, v0 + edgeV, u1, v1 - edgeV, false);
            texture.SetBounds(dim.X, dim.Y + dim.H - ch, cw, ch);
            texture.DrawRectNoTint(u0, v1 - edgeV, u0 + edgeU, v1, false);
            texture.SetBounds(dim.X + cw, dim.Y + dim.H - ch, dim.W - cw - cw, ch);
            texture.DrawRectNoTint(u0 + edgeU, v1 - edgeV, u1 - edgeU, v1, false);
            texture.SetBounds(dim.X + dim.W - cw, dim.Y + dim.H - ch, cw, ch);
            texture.DrawRectNoTint(u1 - edgeU, v1 - edgeV, u1, v1, false);
            texture.RefreshUv();
        }

        /// <summary>
        /// True only for an active tutorial on desktop that is not in Completed.
        /// </summary>
        public bool IsPointerEnabled()
        {
            if (!this.active)
            {
                return false;
            }
            if (Platform2.IsMobileDetected())
            {
                return false;
            }
            if (this.State == TutorialState.Completed)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns whether the tutorial consumed the input. A press over a button acts only for
        /// command 0 without repeat, yet any command over a button is consumed. Off the buttons,
        /// mobile input passes through while desktop input is swallowed while the tutorial runs.
        /// </summary>
        public bool HandleConfirm(sbyte command, bool repeat)
        {
            if (!this.active)
            {
                return false;
            }
            if (this.State == TutorialState.Completed)
            {
                return false;
            }
            int? hovered = this.GetHoveredButton();
            if (hovered != null)
            {
                if (command == 0 & !repeat)
                {
                    this.HandleButton(hovered.Value);
                }
                return true;
            }
            if (Platform2.IsMobileDetected())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the first of the buttonCount rectangles containing the position from game.I(),
        /// using half-open bounds, or null.
        /// </summary>
        private int? GetHoveredButton()
        {
            ref Microsoft.Xna.Framework.Vector2 pointer = ref this.game.I();
            for (int i = 0; i < this.buttonCount; i++)
            {
                ref Engine.Dimension rect = ref this.buttonRects[i];
                if (pointer.X >= rect.X && pointer.X < rect.X + rect.W && pointer.Y >= rect.Y && pointer.Y < rect.Y + rect.H)
                {
                    return new int?(i);
                }
            }
            return null;
        }

        /// <summary>
        /// Moves the pointer between buttons horizontally; vertical is not read. With nothing
        /// hovered it goes to button 0, or to button 1 when direction is positive and there are at
        /// least two. Otherwise it steps one left or right and stops at the ends. It returns true
        /// whenever active and not Completed, even if nothing moves.
        /// </summary>
        public bool HandleNavigate(sbyte direction, sbyte vertical)
        {
            if (!this.active)
            {
                return false;
            }
            if (this.State == TutorialState.Completed)
            {
                return false;
            }
            int? next = null;
            int? hovered = this.GetHoveredButton();
            if (hovered == null)
            {
                if (this.buttonCount > 0)
                {
                    next = new int?(0);
                    if (this.buttonCount > 1 && direction > 0)
                    {
                        next = new int?(1);
                    }
                }
            }
            else
            {
                if (direction < 0 && hovered.Value > 0)
                {
                    next = new int?(hovered.Value - 1);
                }
                else
                {
                    if (direction > 0 && hovered.Value < this.buttonCount - 1)
                    {
                        next = new int?(hovered.Value + 1);
                    }
                }
            }
            if (next == null)
            {
                return true;
            }
            // The target rectangle's baX and bax are passed by reference to board.QB.B.
            ref Engine.Dimension target = ref this.buttonRects[next.Value];
            Microsoft.Xna.Framework.Vector2 centre = new Microsoft.Xna.Framework.Vector2(target.baX, target.bax);
            board.QB.B(ref centre);
            return true;
        }

        public bool I() => CanAdvance();

        /// <summary>
        /// Blocks advancing only while the intro or the mode choice is showing; an inactive
        /// tutorial never blocks.
        /// </summary>
        public bool CanAdvance()
        {
            if (!this.active)
            {
                return true;
            }
            if (this.State == TutorialState.ShowingIntro)
            {
                return false;
            }
            if (this.State == TutorialState.ChoosingMode)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Logs the current game and always returns false; Update ignores the result.
        /// </summary>
        public bool ReportMissingTutorial()
        {
            Common.Log.e("No tutorials set for game " + this.game.K().CurrentGame.ToString());
            return false;
        }

        /// <summary>
        /// Steps the rules forward. Inside the list it shows the next step; exactly one past the
        /// end it clears the highlight and shows the end message with a single "End" button; beyond
        /// that it returns false. With two steps: index 1 shows a step, 2 shows the end message,
        /// and 3 returns false. With an empty list, the first call already returns false.
        /// </summary>
        public bool AdvanceStep()
        {
            this.stepIndex++;
            if (this.stepIndex >= this.steps.Count)
            {
                if (this.stepIndex == this.steps.Count)
                {
                    this.SetHighlight(false, 0f, 0f, 0f, 0f);
                    string rulesHint;

                    // The hint names a button on mobile and a key on desktop, and it is inserted
                    // into the end message.
                    if (Platform2.IsMobileDetected())
                    {
                        rulesHint = Localizer.D("Tutorias_TheRulesButton")?.GetText();
                    }
                    else
                    {
                        rulesHint = Localizer.D("Tutorias_TheRulesKey")?.GetText();
                    }
                    string message = Localizer.A("Tutorias_EngGameMsg", rulesHint);

                    this.ShowPopup(new LocalizedText(message), 2, 0, PopupAlignment.Center, -1);
                    return true;
                }
                return false;
            }
            this.ShowCurrentStep();
            return true;
        }

        /// <summary>
        /// Shows steps[stepIndex] with a single OK button, after highlighting its targets; it
        /// returns false for a missing list, an out-of-range index or a null step.
        /// </summary>
        public bool ShowCurrentStep()
        {
            if (this.steps == null)
            {
                return false;
            }
            if (this.stepIndex < 0 || this.stepIndex >= this.steps.Count)
            {
                return false;
            }
            this.currentStep = this.steps[this.stepIndex];
            if (this.currentStep == null)
            {
                return false;
            }
            this.HighlightTargets(this.currentStep.TargetKind, this.currentStep.TargetStart, this.currentStep.TargetCount);
            sbyte okMode = 1;
            if (this.stepIndex >= this.steps.Count)
            {
                okMode = 2;
            }
            this.ShowPopup(Localizer.D(this.currentStep.MessageKey), okMode, 0, this.currentStep.Alignment, this.currentStep.TargetKind);
            return true;
        }

        /// <summary>
        /// Highlights the bounding box of game pieces in the range from start up to end. A positive
        /// count gives start plus count; otherwise kind 10 or 600 runs to the end of its
        /// collection, and 400 or 500 runs to 1 for a single piece. Any other kind leaves the
        /// highlight unchanged. If start is not below end, the box stays at zero apart from the
        /// margins.
        /// </summary>
        public void HighlightTargets(int targetKind, int start, int count)
        {
            int end = 0;
            if (count > 0)
            {
                end = start + count;
            }
            else if (targetKind == 10)
            {
                end = this.game.K().CurrentGameState.aKd.A();
            }
            else if (targetKind == 600)
            {
                end = this.game.K().CurrentGameState.aKD.A();
            }
            else if (targetKind == 400)
            {
                end = 1;
            }
            else if (targetKind == 500)
            {
                end = 1;
            }
            else
            {
                return;
            }
            float minX = 0f;
            float minY = 0f;
            float maxX = 0f;
            float maxY = 0f;
            for (int i = start; i < end; i++)
            {
                Microsoft.Xna.Framework.Vector3? pos = null;
                if (targetKind == 10)
                {
                    pos = new Microsoft.Xna.Framework.Vector3?(this.game.K().CurrentGameState.aKd.a(i).Jk.Pos);
                }
                else if (targetKind == 600)
                {
                    pos = new Microsoft.Xna.Framework.Vector3?(this.game.K().CurrentGameState.aKD.a(i).Jk.Pos);
                }
                else if (targetKind == 400)
                {
                    pos = new Microsoft.Xna.Framework.Vector3?(this.game.K().CurrentGameState.aKC.Jk.Pos);
                }
                else if (targetKind == 500)
                {
                    pos = new Microsoft.Xna.Framework.Vector3?(this.game.K().CurrentGameState.aKc.Jk.Pos);
                }
                else
                {
                    return;
                }
                if (pos == null)
                {
                    return;
                }
                // The first piece seeds the box and later ones widen it.
                if (i == start)
                {
                    minX = pos.Value.X;
                    maxX = pos.Value.X;
                    minY = pos.Value.Y;
                    maxY = pos.Value.Y;
                }
                else
                {
                    if (pos.Value.X < minX)
                    {
                        minX = pos.Value.X;
                    }
                    if (pos.Value.X > maxX)
                    {
                        maxX = pos.Value.X;
                    }
                    if (pos.Value.Y < minY)
                    {
                        minY = pos.Value.Y;
                    }
                    if (pos.Value.Y > maxY)
                    {
                        maxY = pos.Value.Y;
                    }
                }
            }
            float marginX = 1f;
            float marginY = 1.5f;
            // The box grows by game.H().aga plus 1 horizontally and agB plus 1.5 vertically.
            minX -= this.game.H().aga + marginX;
            maxX += this.game.H().aga + marginX;
            minY -= this.game.H().agB + marginY;
            maxY += this.game.H().agB + marginY;
            // Y is negated, so top is minus maxY. Example: x 1 to 5, y 2 to 4, aga 0.5, agB 0.7
            // gives SetHighlight(true, -0.5, -6.2, 6.5, 0.2), a box 7 wide and 6.4 high.
            this.SetHighlight(true, minX, -maxY, maxX, -minY);
        }

        public sbyte K() => GetGameKind();

        /// <summary>
        /// Classifies the current game as 1, 2 or 0. OpenOtherTutorials replays the current game
        /// directly for kind 1 and looks up a code through GetGameCode for the rest.
        /// </summary>
        public sbyte GetGameKind()
        {
            if (this.gen.CurrentGame == this.gen.CS)
            {
                return 1;
            }
            if (this.gen.CurrentGame == this.gen.cc)
            {
                return 1;
            }
            if (this.gen.CurrentGame == this.gen.cn)
            {
                return 1;
            }
            if (this.gen.CurrentGame == this.gen.Dj)
            {
                return 1;
            }
            if (this.gen.CurrentGame == this.gen.Dk)
            {
                return 2;
            }
            if (this.gen.CurrentGame == this.gen.SkipCardCheckGameA)
            {
                return 2;
            }
            if (this.gen.CurrentGame == this.gen.SkipCardCheckGameB)
            {
                return 1;
            }
            if (this.gen.CurrentGame == this.gen.SkipCardCheckGameC)
            {
                return 1;
            }
            if (this.gen.CurrentGame == this.gen.SkipCardCheckGameF)
            {
                return 1;
            }
            if (this.gen.CurrentGame == this.gen.Dv)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Only the two games classed as kind 2 have a code; any other game calls Common.Log.c and
        /// returns null.
        /// </summary>
        public string GetGameCode()
        {
            if (this.gen.CurrentGame == this.gen.Dk)
            {
                return "SP2S";
            }
            if (this.gen.CurrentGame == this.gen.SkipCardCheckGameA)
            {
                return "SP2S";
            }
            Common.Log.c(null);
            return null;
        }

        public void L() => OpenOtherTutorials();

        /// <summary>
        /// Works only on the main screen of a visible main menu. For kind 1 it replays the current
        /// game at once, with no dialog. Otherwise it resolves the code to an index and asks first,
        /// with OnMenuChoice as the dialog callback. An index of 0 or below is rejected like a
        /// failed lookup.
        /// </summary>
        public void OpenOtherTutorials()
        {
            if (this.game.v() != GameSession.GameState.MainMenu || !this.game.D(false).n() || this.game.D(false).h() != MainMenuScreen.StateMain)
            {
                Common.Log.e("Not in main menu");
                return;
            }
            if (this.GetGameKind() == 1)
            {
                this.otherTutorialIndex = this.gen.m(this.gen.CurrentGame);
                // Calls the callback directly with the accepting choice, skipping the dialog.
                this.OnMenuChoice(WindowInput.DialogChoice.BHE);
                return;
            }
            string code = this.GetGameCode();
            if (code == null)
            {
                Common.Log.c(null);
                return;
            }
            int gameIndex = this.gen.b(code);
            if (gameIndex <= 0)
            {
                Common.Log.c(null);
                return;
            }
            this.otherTutorialIndex = gameIndex;
            string message = Localizer.A("Tutorials_ViewOtherMsg", this.gen.k(gameIndex), this.gen.BM());
            if (message == null)
            {
                return;
            }
            this.game.D(false).B(null, message, this.OnMenuChoice);
            message = null;
        }

        /// <summary>
        /// Only BHE proceeds. The replay is set up from otherTutorialIndex, so that index must be
        /// set first, and ReturnToMenu runs when playback finishes. If setup fails, an error dialog
        /// is shown.
        /// </summary>
        public void OnMenuChoice(WindowInput.DialogChoice choice)
        {
            if (choice != WindowInput.DialogChoice.BHE)
            {
                return;
            }
            ReplayPlayer.SetupOptions options = new ReplayPlayer.SetupOptions()
            {
                GameCode = this.gen.L(this.otherTutorialIndex),
                Source = ReplayPlayer.GameSource.Normal,
                ExpectedGameCode = this.gen.l(this.otherTutorialIndex)?.ToString()
            };
            if (!this.game.R().Setup(options, ReplayPlayer.PlaybackOrigin.FromSave, this.ReturnToMenu))
            {
                this.game.D(false).a("Sorry", "Could not show tutorials.");
            }
        }

        /// <summary>
        /// Completion callback for the replay; it switches the main menu to its player screen.
        /// </summary>
        public void ReturnToMenu()
        {
            this.game.D(false).A(MainMenuScreen.StatePlayer, null);
        }

        /// <summary>
        /// One rules step: TargetKind, TargetStart and TargetCount feed HighlightTargets,
        /// MessageKey is localized for the popup, and Alignment places it.
        /// </summary>
        private class TutorialStep
        {
            public int TargetKind;

            public int TargetStart;

            public int TargetCount;

            public string MessageKey;

            public PopupAlignment Alignment;

            public float OffsetX;

            public float OffsetY;
        }

        /// <summary>
        /// Idle after Reset; Ended is set by HandleButton when rules run out, on cancel-free
        /// endings, or when a game mode is chosen.
        /// </summary>
        public enum TutorialState
        {
            Idle = 0,

            ShowingIntro = 1,

            Playing = 2,

            ShowingRules = 3,

            Completed = 4,

            ChoosingMode = 5,

            Ended = 6
        }

        /// <summary>
        /// Horizontal placement used by ShowPopup before clamping to the 640-wide area.
        /// </summary>
        public enum PopupAlignment
        {
            Center = 0,

            Left = 1,

            Right = 2
        }
    }
}

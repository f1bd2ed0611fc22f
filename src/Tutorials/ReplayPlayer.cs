/*
 * Plays back a recorded solitaire session from a binary .rec file by feeding its recorded cursor
 * moves, presses, selections and caption keys into the game generator at timed intervals.
 * LoadRecording first runs ValidateFile over the whole file, then reads a 320-byte header and a
 * run of 4-byte state headers, each optionally followed by a fixed-size payload that is stored in
 * a per-kind list and referenced by index from a TimedEvent. Setup loads the file, swaps in the
 * recording's board options and starts a game session with the recorded seed before StartPlayback;
 * TearDown restores those options. Each frame Tick fades the current caption and calls
 * PlayNextEvent, which paces events by their recorded delays and the speed setting, while
 * DrawOverlay and DrawSubtitle render the pointer and caption. A default header, with
 * RecordedLength zero, serves throughout as the sign that nothing is loaded.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Tutorials
{
    using Log = Common.Log;

    public class ReplayPlayer
    {
        public static readonly bool PrimaryFlag;
        public static readonly bool SecondaryFlag;
        public const int BlockSize = 128;
        public const int LargeBufferSize = 512;
        public const int ViewportWidth = 640;
        public const int TextFieldLength = 64;
        public const int ChunkSize = 128;
        public const int ReserveSize = 128;
        public const double InitialHintDelay = 5d;
        public const double ShortHintDelay = 2d;
        public const double EndDelay = 3d;
        public const int TimeoutSeconds = 30;
        public const float DoubleScale = 2f;
        public const float PositionScale = 1000f;
        public const int StateTwo = 2;
        public const int StateThree = 3;
        public const int StateOne = 1;
        public const int StateTwoAlt = 2;
        public const int StateFour = 4;
        private const int StateTypeCount = 7;
        public const int HeaderSize = 320;

        /// <summary>
        /// Recorded group ids map to board groups: 1 and 2 are single groups, and each base starts
        /// a block indexed from zero, so id 43 is foundation 3 and id 152 is pile 2. Ids from 200
        /// up to 227 are also accepted as reserves counted from 200; SetCursorPosition tests the
        /// blocks in a fixed order, described there.
        /// </summary>
        private const int TotalCardsGroup = 1;
        private const int OpenCardsGroup = 2;
        private const int ColumnGroupBase = 10;
        private const int FoundationGroupBase = 40;
        private const int DepositGroupBase = 60;
        private const int PileGroupBase = 150;
        private const int ReserveGroupBase = 220;
        private const int OldReserveGroupBase = 200;
        private const int SmallSkip = 200;
        private const int MediumSkip = 1000;
        private const int LargeSkip = 5000;

        /// <summary>
        /// Payload byte count per event kind, indexed by the kind value read from each state
        /// header. Only entries 3 to 6 (MouseMove, MousePress, Select, Text) are filled in the
        /// constructor; entries 0 to 2 stay zero, so None, StartGame and Wait states carry no
        /// payload bytes in the file.
        /// </summary>
        private readonly short[] stateSizes;
        private App.Options.GameBoard program;
        private GameSession game;
        private Solitaire.Core.GenClass gen;
        private CardsCore.Cards cards;
        private App.Options.CardResources loadCards;
        private RecordingHeader header;
        private List<TimedEvent> events;
        private List<MouseMoveRecord> mouseMoves;
        private List<MousePressRecord> mousePresses;
        private List<SelectRecord> selects;
        private List<TextRecord> texts;
        /// <summary>
        /// 0 when stopped, 1 while playing and 2 once PlayNextEvent has run out of events or the
        /// game is over; IsPlaying treats both 1 and 2 as playing.
        /// </summary>
        private sbyte playState;
        private bool paused;
        /// <summary>
        /// When set, Tick restarts playback once the finished state (2) has lasted past endTime.
        /// </summary>
        private bool stopOnEnd;
        /// <summary>
        /// Time after which a finished playback may restart, set three seconds after the end is
        /// reached.
        /// </summary>
        private double endTime;
        private int speed;
        private int maxSpeed;
        private double startTime;
        /// <summary>
        /// Both start at program.Time in StartPlayback; lastEventTime moves to the current time
        /// after each played event, and PlayNextEvent measures the wait for the next event from it.
        /// </summary>
        private double lastEventTime;
        /// <summary>
        /// Sum of the raw recorded delays of played events, in seconds; GetCurrentMessage formats
        /// it.
        /// </summary>
        private double playedTime;
        private bool isRestart;
        /// <summary>
        /// Index of the last played event; -1 means none has played yet, so the next event is
        /// always animIndex + 1, and SkipAnim and SeekToAnim compare against this value.
        /// </summary>
        private int animIndex;
        private LocalizedText subtitle;
        /// <summary>
        /// A subtitleEndTime of 0 means the display deadline has not been chosen yet; Tick sets it
        /// on the next frame, then fades subtitleAlpha in toward 1 until the deadline and out
        /// toward 0 after it.
        /// </summary>
        private double subtitleEndTime;
        private float subtitleAlpha;
        private bool subtitleShown;
        private bool isSetup;
        private PlaybackOrigin playbackOrigin;
        /// <summary>
        /// True while SkipAnim or RefreshCurrentAnim is replaying; it blocks nested skips and makes
        /// ShowSubtitle ignore text events.
        /// </summary>
        private bool seeking;
        /// <summary>
        /// Autoplay level in force before Setup, or -1 when there were no game options, in which
        /// case TearDown leaves the level alone.
        /// </summary>
        private sbyte savedAutoplayLevel;
        /// <summary>
        /// Animation frame delay handed to the cards; ApplySpeed refreshes it from the options and
        /// lengthens it at the top speed.
        /// </summary>
        private Engine.FloatHolder frameDelay;
        private string recordingPath;
        private GameSource source;
        private Viewport viewport;
        private ExitHandler exitHandler;
        private App.Pictures.MenuItem hintPanel;
        private App.Pictures.MenuItem videoPanel;
        private Vector2 panelOffset;
        /// <summary>
        /// Board settings captured by Setup before the recording's values are applied, and written
        /// back by TearDown.
        /// </summary>
        private SavedOptions savedOptions;
        /// <summary>
        /// Extra logging is written when this is 1 or higher, with per-cursor detail at 2 or
        /// higher.
        /// </summary>
        private readonly sbyte logLevel;

        /// <summary>
        /// Subtitle boxes in the 640x480 design space, one per display layout; DrawSubtitle indexes
        /// this array with the layout value, so only layouts 0 to 4 have a box.
        /// </summary>
        private readonly Engine.Dimension[] subtitleBounds =
            new Engine.Dimension[]
            {
                new Engine.Dimension(
                100f, 360f, 440f, 30f),

                new Engine.Dimension(
                0f, 360f, 640f, 40f),

                new Engine.Dimension(
                0f, 355f, 640f, 50f),

                new Engine.Dimension(
                70f, 360f, 500f, 30f),

                new Engine.Dimension(
                100f, 355f, 440f, 40f),
            };

        /// <summary>
        /// Gathers the board, generator, cards and card resources from the owning session and
        /// asserts each is present. Speed starts at 2 of a maximum 4, the viewport covers the full
        /// 640x480 design area, and the header stays default until LoadRecording fills it.
        /// </summary>
        internal ReplayPlayer(GameSession owner)
        {
            game = owner;
            Log.Assert(game != null, "No game.");
            program = owner.GetBoard()
;
            Log.Assert(program != null, "No program.");
            gen = owner.GetGen();
            Log.Assert(gen != null, "No gen.");

            cards = owner.GetCards();
            Log.Assert(cards != null, "No cards.");

            loadCards = owner.GetCardResources();
            Log.Assert(loadCards != null, "No load cards.");
            // Each payload size is whatever Utility.GetStructSizeOrZero reports for the record
            // type; the Read methods below consume 6, 20, 8 and 64 bytes for moves, presses,
            // selects and texts, and ValidateFile and LoadRecording read exactly the stored size
            // per state.
            stateSizes = new short[StateTypeCount];
            stateSizes[3] = (short)Utility.GetStructSizeOrZero(default(MouseMoveRecord));
            stateSizes[4] = (short)Utility.GetStructSizeOrZero(default(MousePressRecord));
            stateSizes[5] = (short)Utility.GetStructSizeOrZero(default(SelectRecord));
            stateSizes[6] = (short)Utility.GetStructSizeOrZero(default(TextRecord));
            header = default(RecordingHeader);
            events = new List<TimedEvent>();
            mouseMoves = new List<MouseMoveRecord>();
            mousePresses = new List<MousePressRecord>();
            selects = new List<SelectRecord>();
            texts = new List<TextRecord>();
            speed = 2;
            maxSpeed = 4;
            animIndex = -1;
            playbackOrigin = PlaybackOrigin.None;
            frameDelay = new Engine.FloatHolder(1f);
            source = GameSource.Unset;
            viewport = new Viewport(0, 0, ViewportWidth, 480);
            panelOffset = Vector2.Zero;
        }
        /// <summary>
        /// Records the hint and video panels and, when a video panel is given, fits the playback
        /// viewport to it after shifting it by the offsets. The offsets are kept so RefreshPanels
        /// can recompute the viewport later with the same shift; a null video panel leaves the
        /// viewport as it was.
        /// </summary>
        public void SetPanels(App.Pictures.MenuItem hint, App.Pictures.MenuItem video,
            float offsetX = 0f, float offsetY = 0f)
        {
            if (video != null)
            {
                Engine.Dimension bounds = video.GetBounds();
                bounds = Common.DimensionOps.Offset(bounds, offsetX, offsetY);

                // The panel is narrowed by the screen's stretch from the 640x480 design while its
                // centre is kept, so the board keeps its shape and stays centred on the panel.
                float centreX = bounds.CentreX;
                // Example: with a horizontal scale of 1.5 and a vertical scale of 1.0, a 300-wide
                // panel whose centre is at 250 becomes 200 wide, starting at 150.
                bounds.W /= program.Screen.Scale.X / program.Screen.Scale.Y;
                bounds.X = centreX - bounds.W / 2f;

                viewport = Common.ContentLoader.ToViewport(bounds);
            }

            hintPanel = hint;
            videoPanel = video;
            panelOffset.X = offsetX;
            panelOffset.Y = offsetY;
        }
        /// <summary>
        /// While a handler is set, Tick calls it on every frame in which playback is not in state 1
        /// and returns 1; Exit2 and TearDown clear it.
        /// </summary>
        public void SetExitHandler(ExitHandler handler)
        {
            exitHandler = handler;
        }
        /// <summary>
        /// Prepares and starts a playback: the display must be ready with a valid mode, and the
        /// recording named by options.GameCode in the folder for options.Source must load. A
        /// game-code mismatch against options.ExpectedGameCode is only logged. Returns false,
        /// before any board option is touched, when the display is not ready or the load fails.
        /// </summary>
        public bool Setup(SetupOptions options, PlaybackOrigin origin, CompletionCallback onLoaded)
        {
            // A second Setup is logged but not refused.
            if (isSetup)
            {
                Log.Error("Already setup");
            }

            if (!game.GetDisplay(false).IsReady() ||
                !game.GetDisplay(false).GetMode().IsValid())
            {
                Log.Error("Unexpected call");
                return false;
            }

            // Location 0 selects the built-in folders for the normal, intro and, on mobile,
            // advanced sources; see GetGameSourceLabel.
            if (!LoadRecording(GetRecordingFilePath(options.GameCode, options.Source, 0, true)))
            {
                Log.Error("Load failed.");
                return false;
            }

            if (!Common.StringUtil.AreEqual(header.GetGameCode(), options.ExpectedGameCode))
            {
                Log.Error("Game codes not ok ( " +
                    header.GetGameCode() + " != " + options.ExpectedGameCode + " )");
            }

            this.recordingPath = GetRecordingFilePath(options.GameCode, options.Source, 0, true);
            this.source = options.Source;

            // Replay mode is switched on and the recorded game selected before StartGameSession,
            // because StartPlayback later requires the current game's code to equal the header's.
            gen.SetReplayMode(true);
            gen.SelectGame(gen.FindGame(this.GetRecordingGameCode(), true));

            UserOptionsManager.GameOptions gameOptions = game.GetOptionsManager(false).GetCurrentGameOptions().GameOptions;
            if (gameOptions != null)
            {
                savedAutoplayLevel = gameOptions.AutoplayLevel;
            }
            else
            {
                savedAutoplayLevel = -1;
            }
            
            // A negative level in the header leaves the player's current autoplay level in place.
            if (gameOptions != null && header.AutoplayLevel >= 0)
            {
                gameOptions.AutoplayLevel = header.AutoplayLevel;
            }

            // Current values are saved first, then overwritten with the header's, so the board
            // uses the recording's layout settings until TearDown writes the saved values back.
            savedOptions.LockFourCols = game.GetProfile().Settings.LockFourCols;
            savedOptions.CardAlign = game.GetSettings(false).Misc.CardAlign;
            savedOptions.CardSpacing = game.GetSettings(false).Misc.CardSpacing;

            game.GetProfile().Settings.LockFourCols = (bool)header.LockFourCols;
            game.GetSettings(false).Misc.CardAlign = header.CardAlign;
            game.GetSettings(false).Misc.CardSpacing = header.CardSpacing;

            // The session is started with the recorded seed so the deck's ShuffleSeed matches the
            // header, which StartPlayback checks before it will play.
            game.GetScreens(false).GetGameScreen().StartGameSession(
                false, this.GetRecordedSeed(), false, gen.CurrentGame);

            // onLoaded runs after the game session exists but before the first event can play.
            if (onLoaded != null)
            {
                onLoaded.Invoke();
            }

            this.StartPlayback(this.GetRecordedSeed(), false, true);

            // isSetup must be true before ChangeSpeed(0), since SetSpeed only applies the frame
            // delay to the cards once setup has finished.
            isSetup = true;
            playbackOrigin = origin;
            this.ChangeSpeed(0);

            return true;
        }
        /// <summary>
        /// Returns where playback was started from, or None when not playing, not set up, or no
        /// origin recorded; only the not-playing case can be silenced with warn set to false.
        /// </summary>
        public PlaybackOrigin GetPlaybackOrigin(bool warn)
        {
            if (playState == 0)
            {
                if (warn)
                {
                    Log.Error("Not playing");
                }
                return PlaybackOrigin.None;
            }
            if (!isSetup)
            {
                Log.Error("Not setup for playback");
                return PlaybackOrigin.None;
            }
            if (playbackOrigin == PlaybackOrigin.None)
            {
                Log.Error("From where not set");
                return PlaybackOrigin.None;
            }
            return playbackOrigin;
        }
        /// <summary>
        /// Undoes Setup: returns to the main menu, drops the panels, restores the autoplay level
        /// and board settings saved by Setup, reapplies the user's frame delay to the cards, leaves
        /// replay mode and reselects the start game. It does not stop playback or clear the loaded
        /// recording; Exit2 does that.
        /// </summary>
        public void TearDown()
        {
            if (!isSetup)
            {
                Log.Error("Not setup for playback");
                return;
            }
            // An origin outside the four known values is only logged; teardown continues.
            if (playbackOrigin != PlaybackOrigin.FromMenu &&
                playbackOrigin != PlaybackOrigin.FromSave &&
                playbackOrigin != PlaybackOrigin.FromContinue &&
                playbackOrigin != PlaybackOrigin.FromReplay)
            {
                Log.Error("Unknown from where " + playbackOrigin.ToString());
            }

            game.SetState(GameSession.GameState.MainMenu);
            game.RefreshBoard(false);
            hintPanel = null;
            videoPanel = null;
            Common.LayoutHelper.Set(ref panelOffset, 0f, 0f);

            UserOptionsManager.GameOptions gameOptions = game.GetOptionsManager(false).GetCurrentGameOptions().GameOptions;
            if (gameOptions != null && savedAutoplayLevel >= 0)
            {
                gameOptions.AutoplayLevel = savedAutoplayLevel;
            }
            game.GetProfile().Settings.LockFourCols = savedOptions.LockFourCols;
            game.GetSettings(false).Misc.CardAlign = savedOptions.CardAlign;
            game.GetSettings(false).Misc.CardSpacing = savedOptions.CardSpacing;

            // ApplySpeed may have scaled the frame delay during playback, so the user's value is
            // recomputed from the options and handed back to the cards.
            game.GetOptionsManager(false).ApplyFrameDelay();
            game.GetCards().SetAnimDelay(game.GetOptionsManager(false).FrameDelay);
            this.recordingPath = null;
            this.source = GameSource.Unset;
            gen.ClearReplayMode();
            gen.SelectGame(game.GetScreens(false).GetGameScreen().GetStartGameIndex());

            exitHandler = null;
            isSetup = false;
            playbackOrigin = PlaybackOrigin.None;
        }
        public bool CheckSeed(uint seed)
        {
            Log.NotSupported(null);
            return false;
        }
        /// <summary>
        /// Null, with an error logged, when nothing is loaded.
        /// </summary>
        public string GetRecordingGameCode()
        {
            if (header.RecordedLength == 0)
            {
                Log.Error("No recording");
                return null;
            }
            return header.GetGameCode();
        }
        /// <summary>
        /// Returns 0, with an error logged, when nothing is loaded.
        /// </summary>
        public uint GetRecordedSeed()
        {
            if (header.RecordedLength == 0)
            {
                Log.Error("No recording");
                return 0;
            }
            return header.Seed;
        }
        public bool HasPendingPlayback(bool warn)
        {
            Log.NotSupported(null);
            return false;
        }
        /// <summary>
        /// Turns a recorded MoveTarget into a cursor position on the current board: it finds the
        /// group from GroupId, checks CardIndex against that group's card count, then places
        /// gen.CursorPos at the group or card position plus an offset scaled by the card size. With
        /// checkOnly it only validates and leaves the cursor unchanged. Returns false for an
        /// unknown group or an out-of-range card; for moves an out-of-range card is silent, for
        /// presses it is logged.
        /// </summary>
        public bool SetCursorPosition(in MoveTarget pos, bool isMove, bool checkOnly = false)
        {
            CardsCore.CardGroup group = null;
            float offsetX, offsetY;
            // Ranges are tested in this order, so the foundation block (from 40) wins over the
            // column block (from 10) when a board has 30 or more columns, and ids 220 to 227 go to
            // the current reserve block before the 200-based mapping is tried.
            if (pos.GroupId == TotalCardsGroup)
            {
                group = gen.CurrentGameState.TotalCards;
            }
            else if (pos.GroupId == OpenCardsGroup)
            {
                group = gen.CurrentGameState.OpenCards;
            }
            else if (pos.GroupId >= FoundationGroupBase &&
                pos.GroupId < FoundationGroupBase + gen.CurrentGameState.Foundations.GetCount())
            {
                group = gen.CurrentGameState.Foundations.GetAt(pos.GroupId - FoundationGroupBase);
            }
            else if (pos.GroupId >= ColumnGroupBase &&
                pos.GroupId < ColumnGroupBase + gen.CurrentGameState.Columns.GetCount())
            {
                group = gen.CurrentGameState.Columns.GetAt(pos.GroupId - ColumnGroupBase);
            }
            else if (pos.GroupId >= DepositGroupBase &&
                pos.GroupId < DepositGroupBase + gen.CurrentGameState.Deposits.GetCount())
            {
                group = gen.CurrentGameState.Deposits.GetAt(pos.GroupId - DepositGroupBase);
            }
            else if (pos.GroupId >= PileGroupBase &&
                pos.GroupId < PileGroupBase + gen.CurrentGameState.Piles.GetCount())
            {
                group = gen.CurrentGameState.Piles.GetAt(pos.GroupId - PileGroupBase);
            }
            else if (pos.GroupId >= ReserveGroupBase &&
                pos.GroupId < ReserveGroupBase + gen.CurrentGameState.Reserves.GetCount())
            {
                group = gen.CurrentGameState.Reserves.GetAt(pos.GroupId - ReserveGroupBase);
            }
            else if (pos.GroupId >= OldReserveGroupBase &&
                pos.GroupId < 228)
            {
                Log.Warn("Got old reserve value: " + pos.GroupId.ToString() +
                    ", " + header.GetGameCode());
                if (pos.GroupId - OldReserveGroupBase < gen.CurrentGameState.Reserves.GetCount())
                {
                    group = gen.CurrentGameState.Reserves.GetAt(pos.GroupId - OldReserveGroupBase);
                }
            }
            if (group == null)
            {
                Log.Error("Unknown group type " + pos.GroupId.ToString());
                return false;
            }

            // Card index 255 addresses the group itself and is accepted only when the group is
            // empty; any other index must be below NumCards. Example: with 5 cards, indexes 0 to 4
            // pass, while 5 and 255 fail.
            if ((pos.CardIndex == byte.MaxValue &&
                group.Info.NumCards != 0) ||
                (pos.CardIndex < byte.MaxValue &&
                (pos.CardIndex >= group.Info.NumCards)))
            {
                if (!isMove)
                {
                    if (logLevel >= 1)
                    {
                        Log.Error("!!!");
                    }
                    // The percentage shows how far through the recording the bad event lies, e.g.
                    // animIndex 49 of 200 states gives 50 * 100 / 200 = 25%.
                    Log.Error("Invalid group card (" +
                        pos.CardIndex.ToString() + ", " + group.Info.NumCards.ToString() +
                        ", " + animIndex.ToString() + " , " +
                        ((animIndex + 1) * 100 / header.StateCount).ToString() + "%).");

                    if (logLevel >= 1)
                    {
                        Log.Error("!!!");
                    }
                }
                return false;
            }
            if (checkOnly)
            {
                return true;
            }

            // Offsets are stored in thousandths of a card: OffsetX 500 with a card width of 80
            // gives 40 units to the right of the group or card origin.
            offsetX = pos.OffsetX;
            offsetY = pos.OffsetY;
            offsetX = offsetX * loadCards.CardWidth /
                PositionScale;
            offsetY = offsetY * loadCards.CardHeight /
                PositionScale;

            // Version 5 recordings are placed relative to the card corner, so CornerX is
            // subtracted from X and CornerY added to Y; other versions (ValidateFile admits only 5
            // and 7) use the group and card positions as they are.
            if (header.Version == 5f)
            {
                if (pos.CardIndex == byte.MaxValue)
                {
                    gen.CursorPos.X = offsetX +
                        (group.Info.Pos.X - loadCards.CornerX);
                    gen.CursorPos.Y = offsetY +
                        (group.Info.Pos.Y + loadCards.CornerY);
                }
                else
                {
                    // CardIndex is below NumCards here, so the card lookup is in range.
                    CardsCore.Card card =
                        group.GetCard((short)pos.CardIndex);

                    gen.CursorPos.X = offsetX +
                        (group.Info.Pos.X + card.Offset.X - loadCards.CornerX);
                    gen.CursorPos.Y = offsetY +
                        (group.Info.Pos.Y + card.Offset.Y + loadCards.CornerY);
                }
            }
            else
            {
                if (pos.CardIndex == byte.MaxValue)
                {
                    gen.CursorPos.X = offsetX + group.Info.Pos.X;
                    gen.CursorPos.Y = offsetY + group.Info.Pos.Y;
                }
                else
                {
                    CardsCore.Card card =
                        group.GetCard((short)pos.CardIndex);

                    gen.CursorPos.X = offsetX + (group.Info.Pos.X + card.Offset.X);
                    gen.CursorPos.Y = offsetY + (group.Info.Pos.Y + card.Offset.Y);
                }
            }

            if (logLevel >= 2)
            {
                Log.Info("Set: Closest [move:" +
                    Common.BoolText.ToText(isMove) + "]: " + pos.GroupId + ", " + pos.CardIndex + ", " +
                    pos.OffsetX + ", " + pos.OffsetY + " => " + gen.CursorPos);
            }

            return true;
        }

        public bool CanSeek(bool forward)
        {
            Log.NotSupported(null);
            return false;
        }

        /// <summary>
        /// Moves the cursor to the recorded target with its depth flattened to 0 and updates it; an
        /// invalid target leaves X and Y as they were, but the depth reset and update still run.
        /// </summary>
        public void ApplyMouseMove(MouseMoveRecord move)
        {
            this.SetCursorPosition(in move.Move, true, false);
            gen.CursorPos.Z = 0f;
            gen.UpdateCursor(false);
        }
        public bool CanPlayCommand(sbyte command, bool held, bool shift, bool control, bool alt)
        {
            Log.NotSupported(null);
            return false;
        }
        /// <summary>
        /// Replays a press: repositions the cursor unless the record is cleared and not held, then
        /// loads the pointer shift and scale and hands the press, with its flags, to
        /// gen.HandlePress.
        /// </summary>
        public void ApplyMousePress(in MousePressRecord press)
        {
            // The cursor moves when the press is not cleared, or when it is held; a cleared press
            // that is not held keeps the last cursor position.
            if (!(bool)press.IsCleared ||
                (bool)press.IsHeld)
            {
                this.SetCursorPosition(in press.Target, false, false);
                gen.CursorPos.Z = 0f;
                gen.UpdateCursor(false);
            }

            gen.PointerX = press.ShiftX;

            gen.PointerY = press.ShiftY;
            // Scale values are in hundredths of a card dimension: ScaleX 50 with a card width of
            // 80 gives 40.
            gen.PointerScaleX = press.ScaleX * loadCards.CardWidth /
                100f;
            gen.PointerScaleY = press.ScaleY * loadCards.CardHeight /
                100f;

            gen.HandlePress(press.Mode, (bool)press.IsHeld,
                (bool)press.IsSecondary, (bool)press.IsTertiary, 
                false, press, false, false);
        }
        /// <summary>
        /// Copies the recorded pointer position into the generator and replays the selection with
        /// its kind, double and shift flags and count.
        /// </summary>
        public void ApplySelect(in SelectRecord sel)
        {
            gen.PointerX = sel.PosX;
            gen.PointerY = sel.PosY;

            gen.HandleSelect(sel.Kind, (bool)sel.IsDouble, (bool)sel.IsShift, (int)sel.Count,
                false, null);
        }

        /// <summary>
        /// Checks a localisation key and makes it the current subtitle, writing it into the record.
        /// A null or empty key clears both the record text and the subtitle and counts as success;
        /// a key with no localised text returns false and changes nothing. On success the fade
        /// state is reset, so Tick starts a fresh display timer.
        /// </summary>
        public bool LoadSubtitle(
            ref TextRecord record, string key)
        {
            if (key == null ||
                Common.StringUtil.IsEmpty(key))
            {
                record.SetText(null);
                subtitle = null;
                return true;
            }

            string text = Localizer.Find(key)?.GetText();
            if (text == null)
            {
                return false;
            }
            subtitle = new LocalizedText(text);
            subtitleEndTime = 0;
            subtitleAlpha = 0f;
            subtitleShown = false;
            record.SetText(key);
            return true;
        }
        /// <summary>
        /// Shows the localised text of a recorded key as the subtitle and resets its timer and
        /// fade, as LoadSubtitle does; an empty key clears the subtitle.
        /// </summary>
        public void ShowSubtitle(in TextRecord record)
        {
            string key = record.GetText();
            if (Common.StringUtil.IsEmpty(key))
            {
                Log.Error("No text");
                subtitle = null;
                return;
            }

            // While seeking, text events pass without replacing the current subtitle.
            if (seeking)
            {
                return;
            }

            string text = Localizer.Find(key)?.GetText();
            if (text == null)
            {
                // Keys containing the misspelling are retried once with it corrected; if that also
                // has no text, the current subtitle stays unchanged.
                if (key.Contains("oudation"))
                {
                    Log.Debug("Got misspelt foundation text in video: " + key);
                    key = key.Replace("oudation", "oundation");
                    text = Localizer.Find(key)?.GetText();
                }

                if (text == null)
                {
                    return;
                }
            }
            subtitle = new LocalizedText(text);
            subtitleEndTime = 0;
            subtitleAlpha = 0f;
            subtitleShown = false;
        }

        public bool IsFileReady(string path)
        {
            Log.NotSupported(null);
            return false;
        }

        public bool CanStartRecording()
        {
            Log.NotSupported(null);
            return false;
        }

        public bool IsRecordingSupported()
        {
            Log.NotSupported(null);
            return false;
        }

        public bool CanStopRecording()
        {
            Log.NotSupported(null);
            return false;
        }

        public bool IsSkipAllowed()
        {
            Log.NotSupported(null);
            return false;
        }
        public bool CanReplay(bool warn)
        {
            Log.NotSupported(null);
            return false;
        }
        /// <summary>
        /// Reads the whole file once without keeping anything, to confirm its layout before
        /// LoadRecording commits to it. It checks the header size, a non-empty game code, version 5
        /// or 7, each state's kind and header size, that each payload can be read, and finally that
        /// the bytes accounted for equal the file length. On success gameCode holds the header's
        /// game code; once the code has been read, later failures leave it set.
        /// </summary>
        public bool ValidateFile(string path, out string gameCode)
        {
            long totalSize = 0;
            gameCode = null;

            FileStorage file = new FileStorage();
            if (!file.Open(path, true))
            {
                return false;
            }

            RecordingHeader fileHeader;
            fileHeader = default(RecordingHeader);
            if (!StructReader.Read<RecordingHeader>(
                file, ref fileHeader, new StructReader.ReadDelegate<RecordingHeader>(RecordingHeader.Read)))
            {
                Log.Error("Could not read data.");
                file.Close();
                return false;
            }
            // The header must measure HeaderSize (320), which is also exactly what
            // RecordingHeader.Read consumes field by field.
            totalSize += Utility.GetStructSizeOrZero(fileHeader);
            if (totalSize != HeaderSize)
            {
                Log.Error("Struct size problem (" +
                    totalSize + " !=  " + HeaderSize + ").");
                file.Close();
                return false;
            }

            gameCode = fileHeader.GetGameCode();
            if (Common.StringUtil.IsEmpty(gameCode))
            {
                Log.Error("No game code in file");
                file.Close();
                return false;
            }
            if (fileHeader.Version != 5f &&
                fileHeader.Version != 7f)
            {
                Log.Error("Invalid version " + fileHeader.Version.ToString() + " in file");
                file.Close();
                return false;
            }

            // Each state is a 4-byte header (kind, padding, delay) followed by stateSizes[kind]
            // payload bytes.
            for (int i = 0; i < fileHeader.StateCount; ++i)
            {
                StateHeader state;
                state = default(StateHeader);
                if (!StructReader.Read<StateHeader>(
                    file, ref state, new StructReader.ReadDelegate<StateHeader>(StateHeader.Read)))
                {
                    Log.Error("Could not read state data.");
                    file.Close();
                    return false;
                }

                // Kinds outside 0 to 6 are rejected before they are used as an index into
                // stateSizes.
                if (state.FileState < 0 ||
                    state.FileState >= StateTypeCount)
                {
                    file.Close();
                    Log.Error("Bad fileState type " +
                        state.FileState.ToString() + ".");
                    return false;
                }

                int stateSize = Utility.GetStructSizeOrZero(state);
                if (stateSize != 4)
                {
                    file.Close();
                    Log.Error("Bad fileState size " +
                        stateSize.ToString() + ".");

                    return false;
                }
                totalSize += stateSize;

                short dataSize = stateSizes[state.FileState];
                if (dataSize > 0)
                {
                    if (file.ReadBytes(dataSize) == null)
                    {
                        Log.Error("Could not read bytes for state: " +
                            state.ToString());

                        file.Close();
                        return false;
                    }
                    totalSize += dataSize;
                }
            }
            file.Close();

            // The expected length is 320 plus 4 per state plus the payloads; e.g. a StartGame, a
            // MouseMove with a 6-byte payload and a Text with a 64-byte payload give 320 + 12 + 70
            // = 402. When the length cannot be found the comparison is skipped.
            long? fileLength = FileStorage.GetLength(path, false);
            if (fileLength.HasValue && totalSize != fileLength.Value)
            {
                Log.Error("Invalid size in file (" +
                    totalSize + " != " + FileStorage.GetLength(path, true) + " <" + path + ">");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Validates the file, clears anything loaded, then reads it a second time into the header
        /// and the per-kind lists. Each state becomes a TimedEvent whose Delay is the state's time
        /// and whose Index points into the list for its kind; kinds without payload keep Index 0
        /// and are told apart by Kind alone. A failure after the clear leaves nothing loaded, so
        /// callers see RecordedLength 0.
        /// </summary>
        public bool LoadRecording(string path)
        {
            string gameCode;
            if (!ValidateFile(path, out gameCode))
            {
                return false;
            }

            ClearLoaded();
            FileStorage file = new FileStorage();
            if (!file.Open(path, true))
            {
                return false;
            }

            header = default(RecordingHeader);
            if (!StructReader.Read<RecordingHeader>(
                file, ref header, new StructReader.ReadDelegate<RecordingHeader>(RecordingHeader.Read)))
            {
                Log.Error("Could not read data.");
                ClearLoaded();
                return false;
            }

            // An empty game code, a zero version or a zero state count leaves nothing to play.
            if (Common.StringUtil.IsEmpty(header.GetGameCode()) ||
                header.Version == 0f ||
                header.StateCount == 0)
            {
                Log.Error("Problem with data in file.");
                file.Close();
                ClearLoaded();
                return false;
            }

            for (int i = 0; i < header.StateCount; i++)
            {
                StateHeader state;
                state = default(StateHeader);
                if (!StructReader.Read<StateHeader>(
                    file, ref state, new StructReader.ReadDelegate<StateHeader>(StateHeader.Read)))
                {
                    Log.Error("Could not read state data.");
                    file.Close();
                    ClearLoaded();
                    return false;
                }

                if (state.FileState < 0 ||
                    state.FileState >= StateTypeCount)
                {
                    file.Close();
                    Log.Error("Bad fileState type " +
                        state.FileState.ToString() + ".");
                    ClearLoaded();
                    return false;
                }

                TimedEvent timedEvent = new TimedEvent
                {
                    Kind = (EventKind)state.FileState,
                    Delay = state.Time
                };

                short dataSize = stateSizes[state.FileState];
                if (dataSize > 0)
                {
                    byte[] data = file.ReadBytes(dataSize);
                    if (data == null)
                    {
                        Log.Error("Could not read bytes for state: " +
                            state.ToString());

                        file.Close();
                        ClearLoaded();
                        return false;
                    }

                    // failed is set by StructReader.FromBytes; a payload that does not decode
                    // aborts the whole load.
                    bool failed = false;
                    if (timedEvent.Kind == EventKind.MouseMove)
                    {
                        mouseMoves.Add(StructReader.FromBytes<MouseMoveRecord>(data,
                            new StructReader.ReadDelegate<MouseMoveRecord>(MouseMoveRecord.Read), out failed));
                        timedEvent.Index = mouseMoves.Count - 1;
                    }
                    else if (timedEvent.Kind == EventKind.MousePress)
                    {
                        mousePresses.Add(StructReader.FromBytes<MousePressRecord>(data,
                            new StructReader.ReadDelegate<MousePressRecord>(MousePressRecord.Read), out failed));
                        timedEvent.Index = mousePresses.Count - 1;
                    }
                    else if (timedEvent.Kind == EventKind.Select)
                    {
                        selects.Add(StructReader.FromBytes<SelectRecord>(data,
                            new StructReader.ReadDelegate<SelectRecord>(SelectRecord.Read), out failed));
                        timedEvent.Index = selects.Count - 1;
                    }
                    else if (timedEvent.Kind == EventKind.Text)
                    {
                        texts.Add(StructReader.FromBytes<TextRecord>(data,
                            new StructReader.ReadDelegate<TextRecord>(TextRecord.Read), out failed));
                        timedEvent.Index = texts.Count - 1;
                    }
                    else
                    {
                        Log.Error("Unsupported type: " +
                            timedEvent.Kind.ToString());
                        file.Close();
                        ClearLoaded();
                        return false;
                    }

                    if (failed)
                    {
                        Log.Error("Problem reading data (T: " + timedEvent.Kind.ToString() + ").");
                        file.Close();
                        ClearLoaded();
                        return false;
                    }
                }

                events.Add(timedEvent);
            }
            file.Close();

            if (logLevel >= 1)
            {
                Log.Info("Player > Loaded [" + path + "] [" +
                    header.GetGameCode() + ", " + header.Seed + ", " + header.GameType + "].");
            }
            return true;
        }
        /// <summary>
        /// Chooses the folder for a source: at location 0, normal recordings come from the tutorial
        /// videos folder, intro ones from the sample folder, and advanced ones from the mobile
        /// sample folder on mobile only. Every other combination, including Saved, advanced off
        /// mobile and any non-zero location, uses the recordings folder from FolderPaths.
        /// </summary>
        public string GetGameSourceLabel(GameSource gameSource, sbyte location)
        {
            if (location == 0)
            {
                if (gameSource == GameSource.Normal)
                {
                    return ContentPaths.TutorialVideosFolder;
                }
                if (gameSource == GameSource.Intro)
                {
                    return ContentPaths.SampleVideosFolder;
                }
                if (Platform2.IsMobileDetected())
                {
                    if (gameSource == GameSource.Advanced)
                    {
                        return ContentPaths.MobileSampleVideosFolder;
                    }
                }
            }

            return App.Pictures.FolderPaths.Get("Solitaire 3D", "Recordings", true);
        }
        public string GetRecordingsFolder(GameSource gameSource, sbyte location) => GetGameSourceLabel(gameSource, location);
        /// <summary>
        /// Builds the path for a recording of the current game: the recordings folder, the game's
        /// file name, an underscore, the seed and .rec, e.g. seed 42 gives folder/name_42.rec. A
        /// non-zero location is logged as not supported, but the same path is returned.
        /// </summary>
        public string GetRecordingPath(uint seed, sbyte location)
        {
            if (location != 0)
            {
                Log.NotSupported(null);
            }

            string path = App.Pictures.FolderPaths.Get("Solitaire 3D", "Recordings", true);
            path = path + @"/" + gen.GetGameFileName(gen.CurrentGame) + "_" + seed.ToString();
            path = path + ".rec";

            return path;
        }
        /// <summary>
        /// Builds folder/fileName, plus .rec when asked, and returns null when the name is empty,
        /// names no known game, or no folder is found. For the Saved source the part before the
        /// first underscore must be a known game, e.g. in abc_42 only abc is checked; a Saved name
        /// without an underscore, and names for other sources, must themselves be known games.
        /// </summary>
        public string GetRecordingFilePath(string fileName, GameSource gameSource, sbyte location, bool addExtension)
        {
            if (fileName == null || Common.StringUtil.IsEmpty(fileName))
            {
                Log.Error("No fileName");
                return null;
            }
            int separator = -1;
            if (gameSource == GameSource.Saved)
            {
                separator = fileName.IndexOf('_');
                if (separator >= 0)
                {
                    string prefix = fileName.Substring(0, separator);
                    if (game.GetGen().IndexOfGame(prefix) < 0)
                    {
                        return null;
                    }
                }
            }

            if (separator < 0 &&
                game.GetGen().IndexOfGame(fileName) < 0)
            {
                return null;
            }

            string folder = GetGameSourceLabel(gameSource, location);
            if (folder == null)
            {
                return null;
            }

            string path = folder + "/" + fileName;
            if (addExtension)
            {
                path = path + ".rec";
            }

            return path;
        }
        /// <summary>
        /// Begins playing the loaded recording from its first event. It refuses when nothing is
        /// loaded, when already in state 1, when the current game's code differs from the header's,
        /// or when the given seed differs from the header seed or from the current deck's shuffle
        /// seed. State 2 does not block it.
        /// </summary>
        public bool StartPlayback(uint seed, bool clear, bool restart)
        {
            if (clear)
            {
                ClearLoaded();
            }

            if (header.RecordedLength == 0)
            {
                Log.Error("Nothing recorded.");
                return false;
            }
            if (playState == 1)
            {
                Log.Error("Already playing.");
                return false;
            }
            if (!Common.StringUtil.AreEqual(header.GetGameCode(), gen.GetGameCode(gen.CurrentGame)?.ToString()))
            {
                Log.Error("Not correct _game. [" +
                    header.GetGameCode() + " not " + gen.GetGameCode(gen.CurrentGame) + "]");
                return false;
            }

            if (header.Seed != seed ||
                gen.CurrentGameState.Deck.ShuffleSeed != seed)
            {
                Log.Error("Not correct seed [" +
                    seed + ", " + header.Seed + ", " + gen.CurrentGameState.Deck.ShuffleSeed + "].");

                return false;
            }

            // Timers start from program.Time; animIndex -1 makes the first PlayNextEvent play
            // event 0, and clearing the subtitle drops any caption left from a previous run.
            playState = 1;
            paused = false;
            startTime = program.Time;
            lastEventTime = program.Time;
            playedTime = 0;
            endTime = 0;
            isRestart = restart;
            animIndex = -1;
            subtitle = null;
            subtitleEndTime = 0;
            subtitleAlpha = 0f;
            subtitleShown = false;

            // The tutorial overlay opened here is closed by PlayNextEvent or Tick once playback
            // has ended and no subtitle remains.
            game.GetTutorialOverlay().Open();

            if (restart)
            {
                game.GetAnimations().Reset();
            }

            if (logLevel >= 1)
            {
                Log.Info("Player > Playing.");
            }
            return true;
        }
        /// <summary>
        /// Sets state 0 from either the playing or the finished state; it does not touch the loaded
        /// recording or the overlay.
        /// </summary>
        public bool StopPlayback()
        {
            if (!IsPlaying())
            {
                Log.Error("Not playing");
                return false;
            }
            playState = 0;
            return true;
        }
        /// <summary>
        /// Replays from the start: IsOver is cleared first because PlayNextEvent treats an over
        /// game as the end, then playback is stopped, started again with the recorded seed and
        /// ticked once within the same call, and the speed is reapplied.
        /// </summary>
        public void RestartPlayback()
        {
            gen.CurrentGameState.IsOver = false;

            uint seed = this.GetRecordedSeed();
            this.StopPlayback();
            this.StartPlayback(seed, false, true);
            this.Tick(true);
            this.ChangeSpeed(0);
        }
        public sbyte C(bool step) => Tick(step);
        /// <summary>
        /// Per-frame driver. It first advances the subtitle's timer and fade, then, if not in state
        /// 1, hands control to the exit handler or the stop-on-end restart, and otherwise plays up
        /// to one event, or two at speed 4, through PlayNextEvent. Returns 0 when nothing is
        /// loaded, when stopped without a handler, when paused, or when PlayNextEvent returns 0; 2
        /// when playback has just finished; otherwise 1.
        /// </summary>
        public sbyte Tick(bool step = true)
        {
            if (header.RecordedLength == 0)
            {
                return 0;
            }

            if (Common.TextExtensions.HasText(subtitle))
            {
                // Higher speeds shorten how long a subtitle stays: at speed 4 a first showing
                // lasts 5 × 0.75 = 3.75 seconds before fading starts.
                float speedScale = 1.0f;
                if (speed == 3)
                {
                    speedScale = 0.85f;
                }
                else if (speed == 4)
                {
                    speedScale = 0.75f;
                }
                else if (speed == 5)
                {
                    speedScale = 0.5f;
                }
                else if (speed >= 6)
                {
                    speedScale = 0.2f;
                }

                // The deadline is fixed on the first frame after a subtitle is set, 5 seconds
                // ahead when subtitleShown is false and 2 seconds otherwise, each scaled by
                // speedScale.
                if (subtitleEndTime == 0)
                {
                    if (subtitleShown == false)
                    {
                        subtitleEndTime =
                            program.Time + 5d * speedScale;
                    }
                    else
                    {
                        subtitleEndTime =
                            program.Time + 2d * speedScale;
                    }
                }
                else
                {
                    // Alpha moves by 2 per second, so a full fade in or out takes half a second;
                    // when it reaches 0 after the deadline the subtitle is dropped, and the
                    // overlay is closed if playback is no longer in state 1.
                    if (program.Time >= subtitleEndTime)
                    {
                        subtitleAlpha -= 2f * program.DeltaTime;
                        if (subtitleAlpha <= 0)
                        {
                            subtitleAlpha = 0;

                            subtitle = null;
                            if (playState != 1)
                            {
                                game.GetTutorialOverlay().Close();
                            }
                        }
                    }
                    else
                    {
                        if (subtitleAlpha < 1f)
                        {
                            subtitleAlpha += 2f * program.DeltaTime;
                            if (subtitleAlpha > 1f)
                            {
                                subtitleAlpha = 1f;
                            }
                        }
                    }
                }
            }

            // Not playing: the exit handler takes priority and runs on every such frame until it
            // is cleared; otherwise a finished playback with stopOnEnd restarts once program.Time
            // passes endTime.
            if (header.RecordedLength == 0 ||
                playState != 1)
            {
                if (exitHandler != null)
                {
                    exitHandler.Invoke();
                    return 1;
                }
                else if (stopOnEnd &&
                    playState == 2)
                {
                    if (program.Time > endTime)
                    {
                        this.RestartPlayback();
                    }
                    return 1;
                }

                return 0;
            }

            if (paused)
            {
                return 0;
            }

            sbyte result;
            // At speed 4 two events are attempted per frame; the loop stops early on any result
            // other than 1, such as the end of the recording.
            int steps = 1;
            if (speed == 4)
            {
                steps = 2;
            }

            for (int i = 0; i < steps; ++i)
            {
                result = PlayNextEvent(step);
                if (result != 1)
                {
                    return result;
                }
            }
            return 1;
        }
        /// <summary>
        /// Plays at most one event and returns 1 while playback goes on, whether or not an event
        /// ran, 2 when the recording has just ended, and 0 when the event list is shorter than the
        /// header's state count. It holds back while card animations are busy, except for wait,
        /// move and text events, and while the scaled delay has not yet passed.
        /// </summary>
        public sbyte PlayNextEvent(bool step)
        {
            // The end is reached when all StateCount events have played or the game is over;
            // playback still waits for running animations, then enters state 2 with endTime three
            // seconds ahead.
            int next = animIndex + 1;
            if (next < 0 ||
                next >= header.StateCount ||
                gen.CurrentGameState.IsOver == true)
            {
                if (game.GetAnimations().IsBusy())
                {
                    return 1;
                }

                if (gen.CurrentGameState.IsOver == true)
                {
                    Log.Info("AnimPlayer::DoTick: SolGame is over");
                }

                if (logLevel >= 1)
                {
                    Log.Info("Player > Playback finished.");
                }

                // The overlay is only closed here when no subtitle is showing; otherwise Tick
                // closes it after the subtitle fades, since playState is no longer 1.
                if (Common.TextExtensions.IsEmptyText(subtitle))
                {
                    game.GetTutorialOverlay().Close();
                }

                endTime = program.Time + 3d;
                playState = 2;
                return 2;
            }

            if (next >= events.Count)
            {
                endTime = program.Time + 3d;
                playState = 2;
                return 0;
            }

            // Game starts, presses and selects wait for card animations to finish; waits, cursor
            // moves and texts may play during them.
            if (game.GetAnimations().IsBusy() &&
                events[next].Kind != EventKind.Wait &&
                events[next].Kind != EventKind.MouseMove &&
                events[next].Kind != EventKind.Text)
            {
                return 1;
            }

            // Elapsed time and the recorded delay are both in hundredths of a second.
            int elapsed =
                (int)((program.Time - lastEventTime) * 100);
            ushort delay=
                events[next].Delay;

            // From the twelfth event on (next above 10), delays over 60 are compressed: capped at
            // 300, then the part above 60 is divided by 3. Example: 180 becomes 60 + 120 / 3 =
            // 100, and anything from 300 up becomes 140.
            if (delay > 60 && next > 10)
            {
                if (delay > 300)
                {
                    delay = 300;
                }

                delay -= 60;
                delay /= 3;
                delay += 60;
            }

            // Speed 1 waits the full delay, speed 2 two thirds of it and speed 3 one third; speed
            // 4 does not wait, and with step false no speed waits. Example: a delay of 90 at speed
            // 2 plays once 60 hundredths have passed.
            if (step)
            {
                if (speed == 1 &&
                    elapsed < delay)
                {
                    return 1;
                }

                if (speed == 2 &&
                    elapsed < delay * 2 / 3)
                {
                    return 1;
                }

                if (speed == 3 &&
                    elapsed < delay / 3)
                {
                    return 1;
                }
            }

            EventKind kind = events[next].Kind;
            // A StartGame event restarts the game screen with the recorded game and seed, then
            // reapplies the speed and shows the tutorial hint.
            if (kind == EventKind.StartGame)
            {
                if (logLevel >= 1)
                {
                    Log.Info("Player > Playing back game [" +
                        header.GetGameCode() + ", " + header.Seed + "].");
                }
                int gameIndex = gen.FindGame(header.GetGameCode(), true);
                game.GetScreens(false).GetGameScreen().ApplyGameStart(
                    gameIndex, false, header.Seed);
                this.ChangeSpeed(0);
                this.ShowTutorialHint();
            }
            else if (kind == EventKind.MouseMove)
            {
                if (events[next].Index >= 0 &&
                    events[next].Index < mouseMoves.Count)
                {
                    this.ApplyMouseMove(mouseMoves[events[next].Index]);
                }
                else
                {
                    Log.Error("Bad mouse move index " +
                        events[next].Index + " (" + mouseMoves.Count + ")");
                }
            }
            else if (kind == EventKind.MousePress)
            {
                if (events[next].Index >= 0 &&
                    events[next].Index < mousePresses.Count)
                {
                    MousePressRecord press = mousePresses[events[next].Index];
                    this.ApplyMousePress(in press);
                }
                else
                {
                    Log.Error("Bad mouse press index " +
                        events[next].Index + " (" + mousePresses.Count + ")");
                }
            }
            else if (kind == EventKind.Text)
            {
                if (events[next].Index >= 0 &&
                    events[next].Index < texts.Count)
                {
                    TextRecord text = texts[events[next].Index];
                    this.ShowSubtitle(in text);
                }
                else
                {
                    Log.Error("Bad text index " +
                        events[next].Index + " (" + texts.Count + ")");
                }
            }
            else if (kind == EventKind.Wait)
            {
            }
            else if (kind == EventKind.Select)
            {
                if (events[next].Index >= 0 &&
                    events[next].Index < selects.Count)
                {
                    SelectRecord sel = selects[events[next].Index];
                    this.ApplySelect(in sel);
                }
                else
                {
                    Log.Error("Bad select index " +
                        events[next].Index + " (" + selects.Count + ")");
                }
            }
            else
            {
                Log.Error("Unknown type " +
                    events[next].Kind.ToString());
            }

            // playedTime adds the recorded delay before compression, so GetCurrentMessage reports
            // recorded time at any speed.
            playedTime += events[next].Delay / 100d;

            // An event with a bad payload index is logged but still counts as played, and playback
            // moves on to the next one.
            animIndex++;
            lastEventTime = program.Time;

            return 1;
        }
        /// <summary>
        /// Applies the viewport fitted in SetPanels, through the 3D path on desktop or an unset
        /// platform and the plain path elsewhere; ReleaseViewport calls the renderer's
        /// RestoreViewport.
        /// </summary>
        public void SetViewport()
        {
            if (Platform2.IsDesktopOrUnset())
            {
                program.Renderer.SetViewport3D(ref viewport);
            }
            else
            {
                program.Renderer.SetViewport(ref viewport);
            }
        }
        public void ReleaseViewport()
        {
            program.Renderer.RestoreViewport();
        }
        /// <summary>
        /// Recomputes the viewport from the stored panels and offsets; does nothing without a video
        /// panel.
        /// </summary>
        public void RefreshPanels()
        {
            if (videoPanel != null)
            {
                this.SetPanels(hintPanel, videoPanel, panelOffset.X, panelOffset.Y);
            }
        }
        /// <summary>
        /// Labels the hint panel with the recorded game's name: for normal-source recordings as a
        /// localised hint line built from the game name, for other sources as the panel title.
        /// Nothing happens without a hint panel or a loaded recording.
        /// </summary>
        public void ShowTutorialHint()
        {
            if (hintPanel == null)
            {
                return;
            }

            if (header.RecordedLength == 0)
            {
                return;
            }

            int gameIndex = gen.FindGame(header.GetGameCode(), true);
            if (source == GameSource.Normal)
            {
                string hint = Localizer.Get("Tutorials_TutorialForGame",
                    gen.GetGameName(gameIndex));

                hintPanel.SetHint(hint);
            }
            else
            {
                hintPanel.SetTitle(gen.GetGameName(gameIndex));
            }
        }

        public void g() => DrawOverlay();
        /// <summary>
        /// While in state 1 for recordings whose GameType is 87 or 77, draws the tutorial pointer
        /// texture at gen.CursorPos, rotated about Z by a fixed angle, with white tint and a fixed
        /// size; nothing is drawn when the pointer has no texture.
        /// </summary>
        public void DrawOverlay()
        {
            if (header.RecordedLength == 0)
            {
                return;
            }

            if (playState == 1)
            {
                if (header.GameType == 87 ||
                    header.GameType == 77)
                {
                    if (game.GetTutorialOverlay().Pointer.HasTexture())
                    {
                        program.Renderer.ResetMatrix();

                        float width = 2.5f;
                        float height = 1.7f;

                        Vector3 rotation = new Vector3(
                            0f,
                            0f,
                            1.8849558f);

                        // The matrix is pushed and popped only on desktop or unset platforms, the
                        // same test SetViewport uses to pick the 3D path.
                        if (Platform2.IsDesktopOrUnset())
                        {
                            program.Renderer
                                .PushMatrix();
                        }

                        program.Renderer.SetTransform(
                            ref gen.CursorPos, ref rotation);

                        game.GetTutorialOverlay().Pointer.SetTintRgba(
                            1f, 1f, 1f, 1f);

                        game.GetTutorialOverlay().Pointer.SetBounds(
                            -width, -height / 2f,
                            width, height);

                        game.GetTutorialOverlay().Pointer.DrawRect(
                            0f, 0.5f,
                            0.5f, 0.75f, true);

                        program.Renderer.ResetTransform();
                        if (Platform2.IsDesktopOrUnset())
                        {
                            program.Renderer.PopMatrix();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the current subtitle over a background box chosen by display layout, with depth
        /// switched off and restored when DisableDepth returned true. The text is wrapped to 10
        /// units less than the box width and drawn at x 320, the middle of the 640-wide design
        /// space, centred vertically in the box, at 80% of the fade alpha.
        /// </summary>
        public void DrawSubtitle()
        {
            if (header.RecordedLength == 0)
            {
                return;
            }

            if (Common.TextExtensions.HasText(subtitle))
            {
                program.Renderer.FlushSprites();
                bool depthDisabled =
                    program.Renderer.DisableDepth(
                        true);

                // The layout value picks one of the five boxes in subtitleBounds, e.g. layout 1
                // gives the full-width strip from y 360 to 400.
                ref Engine.Dimension bounds =
                    ref subtitleBounds[(int)game.GetDisplay(false).GetLayout()];

                program.Renderer.ResetMatrix();

                game.GetTutorialOverlay().DrawBackground(
                    ref bounds, subtitleAlpha);

                program.Renderer.FlushSprites();

                game.GetFont().SetAlignment(1);

                game.GetFont().SetColour(
                    1f, 1f, 1f, subtitleAlpha * 0.8f);

                game.GetTutorialOverlay().WrapText(subtitle, bounds.W - 10f);

                game.GetFont().DrawText(
                    320f,
                    bounds.Y + bounds.H / 2f,
                    subtitle, false);

                game.GetFont().End();

                if (depthDisabled)
                {
                    program.Renderer.RestoreDepth();
                }

                program.Renderer.ResetMatrix();
            }
        }
        public bool CanAdvance()
        {
            Log.NotSupported(null);
            return false;
        }

        /// <summary>
        /// True in both the playing (1) and finished (2) states.
        /// </summary>
        public bool IsPlaying()
        {
            return playState != 0;
        }
        public bool I() => IsPlaying();
        public bool HasTimeTrialInfo() => IsPlaying();
        public sbyte GetPlayState()
        {
            return playState;
        }
        /// <summary>
        /// Flips the pause flag, which makes Tick return 0 before playing events; subtitle timing
        /// and fading keep running while paused. Refused when stopped.
        /// </summary>
        public bool TogglePause()
        {
            if (playState == 0)
            {
                return false;
            }

            paused = !paused;
            return true;
        }
        public bool IsPaused()
        {
            return paused;
        }
        public void SetStopOnEnd(bool value)
        {
            stopOnEnd = value;
        }
        public bool GetStopOnEnd()
        {
            return stopOnEnd;
        }

        public int GetSpeed()
        {
            return speed;
        }
        public int GetMaxSpeed()
        {
            return maxSpeed;
        }

        /// <summary>
        /// A delta of 0 keeps the speed but reapplies it, which Setup, StartGame events and
        /// RestartPlayback use to refresh the frame delay.
        /// </summary>
        public int ChangeSpeed(sbyte delta)
        {
            return this.SetSpeed(speed + delta);
        }
        /// <summary>
        /// Clamps the speed to 1..maxSpeed, with any negative value first replaced by the default
        /// 2; e.g. 0 becomes 1 and 7 becomes 4. The frame delay reaches the cards only once Setup
        /// has completed. Returns the speed in force.
        /// </summary>
        public int SetSpeed(int value)
        {
            if (value < 0)
            {
                value = 2;
            }
            speed = value;

            if (speed < 1)
            {
                speed = 1;
            }
            if (speed > maxSpeed)
            {
                speed = maxSpeed;
            }

            if (isSetup)
            {
                this.ApplySpeed();
            }

            return speed;
        }
        /// <summary>
        /// Recomputes the user's frame delay from the options and copies it into frameDelay,
        /// lengthening it by half at speed 4, e.g. 0.02 becomes 0.03, then gives it to the cards.
        /// </summary>
        void ApplySpeed()
        {
            game.GetOptionsManager(false).ApplyFrameDelay();
            frameDelay.Set(game.GetOptionsManager(false).FrameDelay.Get());

            if (speed == 4)
            {
                frameDelay.Set(
                    frameDelay.Get() * 1.5f);
            }

            game.GetCards().SetAnimDelay(frameDelay);
        }
        /// <summary>
        /// Passes playedTime times ten, truncated, to the time formatter, e.g. 12.34 seconds is
        /// passed as 123. Null when stopped.
        /// </summary>
        public LocalizedText GetCurrentMessage()
        {
            if (!IsPlaying())
            {
                return null;
            }
            return game.GetTimeFormatter().FormatTime((int)(playedTime * 10), false);
        }
        /// <summary>
        /// Replays from the start at top speed until animIndex reaches target, then restores the
        /// previous speed. Progress comes only from what gen.Update drives in the loop, each pass
        /// preceded by stepping the game clock by stepMs when one is given; after 15 seconds of
        /// wall-clock time the loop gives up and logs the shortfall.
        /// </summary>
        public void SeekToAnim(int target, int? stepMs)
        {
            int oldSpeed = speed;
            this.SetSpeed(maxSpeed);
            this.RestartPlayback();
            DateTime deadline = DateTime.Now.AddSeconds(15);
            while (DateTime.Now < deadline && animIndex < target)
            {
                if (stepMs.HasValue)
                {
                    ((Common.GameContext)program).Step(stepMs.Value);
                }

                gen.Update();
            }
            this.SetSpeed(oldSpeed);

            if (animIndex < target)
            {
                Log.Error("Could not get to anim num: " + target);
            }
        }
        /// <summary>
        /// Moves playback by a fixed number of events: directions 1, 2 and 3 go forward 200, 1000
        /// and 5000, the matching negatives go back by the same amounts, and 4 goes to the last
        /// event. Going back past the start restarts playback; going forward past the end seeks to
        /// the last event. The seeking flag blocks nested skips and subtitles; any other direction
        /// returns true without moving.
        /// </summary>
        public bool SkipAnim(int direction, int? stepMs = null)
        {
            if (playState == 0)
            {
                return false;
            }

            if (seeking)
            {
                return false;
            }
            seeking = true;

            // Example: with 1200 events and animIndex 900, direction 1 seeks to 1100 and direction
            // 2 to 1199; direction -1 from animIndex 150 restarts playback.
            if (direction == -3)
            {
                if (animIndex < 5000)
                {
                    this.RestartPlayback();
                }
                else
                {
                    this.SeekToAnim(animIndex - 5000, stepMs);
                }
            }
            else if (direction == -2)
            {
                if (animIndex < 1000)
                {
                    this.RestartPlayback();
                }
                else
                {
                    this.SeekToAnim(animIndex - 1000, stepMs);
                }
            }
            else if (direction == -1)
            {
                if (animIndex < 200)
                {
                    this.RestartPlayback();
                }
                else
                {
                    this.SeekToAnim(animIndex - 200, stepMs);
                }
            }
            else if (direction == 1)
            {
                if (animIndex >= this.GetAnimCount() - 200)
                {
                    this.SeekToAnim(this.GetAnimCount() - 1, stepMs);
                }
                else
                {
                    this.SeekToAnim(animIndex + 200, stepMs);
                }
            }
            else if (direction == 2)
            {
                if (animIndex >= this.GetAnimCount() - 1000)
                {
                    this.SeekToAnim(this.GetAnimCount() - 1, stepMs);
                }
                else
                {
                    this.SeekToAnim(animIndex + 1000, stepMs);
                }
            }
            else if (direction == 3)
            {
                if (animIndex >= this.GetAnimCount() - 5000)
                {
                    this.SeekToAnim(this.GetAnimCount() - 1, stepMs);
                }
                else
                {
                    this.SeekToAnim(animIndex + 5000, stepMs);
                }
            }
            else if (direction == 4)
            {
                this.SeekToAnim(this.GetAnimCount() - 1, stepMs);
            }

            seeking = false;
            return true;
        }
        public bool IsSeeking()
        {
            return seeking;
        }
        public bool m() => IsSeeking();

        /// <summary>
        /// On mobile only, rebuilds the current board by replaying from the start to the current
        /// event index; skipped when stopped or already seeking.
        /// </summary>
        public void RefreshCurrentAnim()
        {
            if (!Platform2.IsMobileDetected())
            {
                return;
            }

            if (playState == 0)
            {
                return;
            }

            if (seeking)
            {
                return;
            }

            seeking = true;
            this.SeekToAnim(animIndex, null);
            seeking = false;
        }

        public void HandleResize(float width, float height, bool force)
        {
            this.IsPlaying();
        }
        public void HandleSpeedChange(sbyte delta, bool held, bool repeat)
        {
            this.IsPlaying();
        }
        public int GetAnimIndex()
        {
            return animIndex;
        }
        /// <summary>
        /// Number of states declared in the header, or 0 with an error when nothing is loaded.
        /// </summary>
        public int GetAnimCount()
        {
            if (header.RecordedLength == 0)
            {
                Log.Error("No states");
                return 0;
            }
            return header.StateCount;
        }
        /// <summary>
        /// Empties every event list and resets the header to default, whose RecordedLength of zero
        /// is what the other methods test for a loaded recording.
        /// </summary>
        public void ClearLoaded()
        {
            events.Clear();
            mouseMoves.Clear();
            mousePresses.Clear();
            selects.Clear();
            texts.Clear();

            header = default(RecordingHeader);
        }
        public bool CanQuit()
        {
            Log.NotSupported(null);
            return false;
        }

        public void d(bool byUser) => Exit2(byUser);
        /// <summary>
        /// Ends playback: clears the exit handler first so Tick stops calling it, closes the replay
        /// screen, sets state 0 and drops the loaded recording. It does not restore the options
        /// saved by Setup; TearDown does that.
        /// </summary>
        public void Exit2(bool byUser)
        {
            exitHandler = null;

            game.GetScreens(false).GetReplayScreen().Close();

            if (logLevel >= 1)
            {
                Log.Info("Player > Exit(" + byUser + ").");
            }

            playState = 0;
            this.ClearLoaded();
        }

        /// <summary>
        /// Arguments for Setup: GameCode is the recording's file name without extension, Source
        /// selects its folder, and ExpectedGameCode is compared with the header's game code.
        /// </summary>
        public class SetupOptions
        {
            public string GameCode;
            public GameSource Source;
            public string ExpectedGameCode;
            public string Description;
            public long? ExpectedFileSize;
        }

        /// <summary>
        /// Six bytes read in order: group id, card index (255 for the group itself), then X and Y
        /// offsets in thousandths of a card width and height.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MoveTarget
        {
            public byte GroupId;
            public byte CardIndex;
            public short OffsetX;
            public short OffsetY;

            public override string ToString()
            {
                return GroupId.ToString() + ":" + CardIndex.ToString() +
                    " (" + OffsetX.ToString() + ", " + OffsetY.ToString() + ")";
            }

            public static bool Read(StructReader.ByteReader reader, ref MoveTarget target)
            {
                target.GroupId = reader.ReadByte();
                target.CardIndex = reader.ReadByte();
                target.OffsetX = reader.ReadInt16();
                target.OffsetY = reader.ReadInt16();
                return true;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MouseMoveRecord
        {
            public MoveTarget Move;

            public static bool Read(StructReader.ByteReader reader, ref MouseMoveRecord record)
            {
                MoveTarget.Read(reader, ref record.Move);
                return true;
            }
        }

        /// <summary>
        /// Twenty bytes as read: mode, four one-byte flags, an extra byte, the 6-byte target, the
        /// pointer shift, and the pointer scale in hundredths of a card size.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MousePressRecord
        {
            public sbyte Mode;
            public Engine.BoolOneByte IsHeld;
            public Engine.BoolOneByte IsSecondary;
            public Engine.BoolOneByte IsTertiary;
            public Engine.BoolOneByte IsCleared;
            public sbyte Extra;
            public MoveTarget Target;
            public short ShiftX;
            public short ShiftY;
            public short ScaleX;
            public short ScaleY;

            public static bool Read(StructReader.ByteReader reader, ref MousePressRecord record)
            {
                record.Mode = reader.ReadSByte();
                record.IsHeld = (Engine.BoolOneByte)reader.ReadByte();
                record.IsSecondary = (Engine.BoolOneByte)reader.ReadByte();
                record.IsTertiary = (Engine.BoolOneByte)reader.ReadByte();
                record.IsCleared = (Engine.BoolOneByte)reader.ReadByte();
                record.Extra = reader.ReadSByte();
                MoveTarget.Read(reader, ref record.Target);
                record.ShiftX = reader.ReadInt16();
                record.ShiftY = reader.ReadInt16();
                record.ScaleX = reader.ReadInt16();
                record.ScaleY = reader.ReadInt16();
                return true;
            }
        }

        /// <summary>
        /// Eight bytes as read: selection kind, double and shift flags, a count and the pointer
        /// position.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct SelectRecord
        {
            public sbyte Kind;
            public Engine.BoolOneByte IsDouble;
            public Engine.BoolOneByte IsShift;
            public byte Count;
            public short PosX;
            public short PosY;

            public static bool Read(StructReader.ByteReader reader, ref SelectRecord record)
            {
                record.Kind = reader.ReadSByte();
                record.IsDouble = (Engine.BoolOneByte)reader.ReadByte();
                record.IsShift = (Engine.BoolOneByte)reader.ReadByte();
                record.Count = reader.ReadByte();
                record.PosX = reader.ReadInt16();
                record.PosY = reader.ReadInt16();
                return true;
            }
        }

        /// <summary>
        /// A 64-byte field holding a localisation key; GetText converts it as a null-terminated
        /// string.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TextRecord
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public byte[] Bytes;

            public string GetText()
            {
                return Utility.NullTerminatedToString(Bytes);
            }

            public void SetText(string text)
            {
                Bytes = Utility.StringToFixedBytes(text, TextFieldLength, true);
            }

            public static bool Read(StructReader.ByteReader reader, ref TextRecord record)
            {
                record.Bytes = reader.ReadBytes(TextFieldLength);
                return true;
            }
        }

        /// <summary>
        /// Four-byte per-event header: the event kind as an EventKind value, one padding byte, and
        /// the delay that PlayNextEvent treats as hundredths of a second since the previous event.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct StateHeader
        {
            public sbyte FileState;
            public sbyte Padding;
            public ushort Time;

            public static bool Read(StructReader.ByteReader reader, ref StateHeader state)
            {
                state.FileState = reader.ReadSByte();
                state.Padding = reader.ReadSByte();
                state.Time = reader.ReadUInt16();
                return true;
            }
        }

        /// <summary>
        /// Fixed header at the start of every recording; Read consumes exactly 320 bytes, matching
        /// HeaderSize. Text fields are fixed-width byte arrays converted through the Get and Set
        /// pairs below; Version, Seed, StateCount and the three layout fields drive validation,
        /// seeding and board settings.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RecordingHeader
        {
            public float Version;
            public uint RecordedLength;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] PlayerName;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] ShortCode;
            public byte GameType;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public byte[] Description;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public byte[] Notes;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public byte[] GameCode;
            public sbyte Option1;
            public sbyte Option2;
            public sbyte Option3;
            public uint Seed;
            public sbyte AutoplayLevel;
            public sbyte Option5;
            public sbyte Option6;
            public sbyte Option7;
            public int StateCount;
            public sbyte CardAlign;
            public sbyte CardSpacing;
            public Engine.BoolOneByte LockFourCols;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 61)]
            public byte[] Padding;

            public string GetPlayerName()
            {
                return Utility.NullTerminatedToString(PlayerName);
            }

            public void SetPlayerName(string value)
            {
                PlayerName = Utility.StringToFixedBytes(value, 32, true);
            }

            public string GetShortCode()
            {
                return Utility.NullTerminatedToString(ShortCode);
            }

            public void SetShortCode(string value)
            {
                ShortCode = Utility.StringToFixedBytes(value, 3, true);
            }

            public string GetDescription()
            {
                return Utility.NullTerminatedToString(Description);
            }

            public void SetDescription(string value)
            {
                Description = Utility.StringToFixedBytes(value, TextFieldLength, true);
            }

            public string GetNotes()
            {
                return Utility.NullTerminatedToString(Notes);
            }

            public void SetNotes(string value)
            {
                Notes = Utility.StringToFixedBytes(value, 128, true);
            }

            public string GetGameCode()
            {
                return Utility.NullTerminatedToString(GameCode);
            }

            public void SetGameCode(string value)
            {
                GameCode = Utility.StringToFixedBytes(value, 5, true);
            }

            /// <summary>
            /// The Extra accessors read and write the 61-byte Padding field as text.
            /// </summary>
            public string GetExtra()
            {
                return Utility.NullTerminatedToString(Padding);
            }

            public void SetExtra(string value)
            {
                Padding = Utility.StringToFixedBytes(value, 61, true);
            }

            public static bool Read(StructReader.ByteReader reader, ref RecordingHeader header)
            {
                header.Version = reader.ReadSingle();
                header.RecordedLength = reader.ReadUInt32();
                header.PlayerName = reader.ReadBytes(32);
                header.ShortCode = reader.ReadBytes(3);
                header.GameType = reader.ReadByte();
                header.Description = reader.ReadBytes(TextFieldLength);
                header.Notes = reader.ReadBytes(128);
                header.GameCode = reader.ReadBytes(5);
                header.Option1 = reader.ReadSByte();
                header.Option2 = reader.ReadSByte();
                header.Option3 = reader.ReadSByte();
                header.Seed = reader.ReadUInt32();
                header.AutoplayLevel = reader.ReadSByte();
                header.Option5 = reader.ReadSByte();
                header.Option6 = reader.ReadSByte();
                header.Option7 = reader.ReadSByte();
                header.StateCount = reader.ReadInt32();
                header.CardAlign = reader.ReadSByte();
                header.CardSpacing = reader.ReadSByte();
                header.LockFourCols = (Engine.BoolOneByte)reader.ReadByte();
                header.Padding = reader.ReadBytes(61);
                return true;
            }
        }

        /// <summary>
        /// Selects the folder a recording is read from; Saved file names may carry a prefix before
        /// an underscore that must be a known game.
        /// </summary>
        public enum GameSource : int
        {
            Unset = -1,
            Normal = 0,
            Intro = 1,
            Advanced = 2,
            Saved = 3,
        }

        public delegate void CompletionCallback();

        /// <summary>
        /// Values match the kind byte in each StateHeader and index stateSizes; only MouseMove
        /// through Text carry payloads.
        /// </summary>
        public enum EventKind : int
        {
            None = 0,
            StartGame = 1,
            Wait = 2,
            MouseMove = 3,
            MousePress = 4,
            Select = 5,
            Text = 6,
        }

        /// <summary>
        /// One loaded event: its kind, its raw recorded delay, and, for payload kinds, the index
        /// into the matching record list.
        /// </summary>
        public struct TimedEvent
        {
            public EventKind Kind;
            public ushort Delay;
            public int Index;
        }

        public struct SavedOptions
        {
            public bool LockFourCols;
            public sbyte CardAlign;
            public sbyte CardSpacing;
        }

        /// <summary>
        /// Where playback was started from, set by Setup; TearDown logs any value other than the
        /// four non-None ones.
        /// </summary>
        public enum PlaybackOrigin : int
        {
            None = 0,
            FromMenu = 1,
            FromSave = 2,
            FromContinue = 3,
            FromReplay = 4,
        }

        public delegate void ExitHandler();
    } // class
} // namespace

/*
 * Draws the desktop HUD on a 640x480 virtual screen: shaded boxes for the elapsed time, score and
 * wall clock, a top-right menu button that fades in and out, and a full-width credits bar.
 * LayoutHud must run before drawing, because every box position and text centre is computed there
 * from the display's font scale. UpdateMenuFade runs once per frame and moves _menuFadeLevel,
 * which DrawHud and DrawTitleFade read to decide whether and how strongly to draw the menu button.
 * On mobile most of this is skipped, and DrawHud only refreshes the clock text.
 */
using Common;
using Engine;
using Microsoft.Xna.Framework;
using App.Options;
using GG = Solitaire.Core;

namespace Tutorials
{
    public class ScoreHud
    {
        //=======================================================================
        // Constructor

        public ScoreHud(GameSession game)
        {
            _main = game;

            // Both the session and its board are required; every draw path dereferences them.
            Log.Assert(_main != null, "No game.");
            _game = game.GetBoard();
            Log.Assert(_game != null, "No program.");

            // Defaults until LayoutHud picks the platform colour and shade offset.
            _menuButtonColour = Colour.White;
            _menuButtonShadeOffset = Vector2.Zero;
        }

        //=======================================================================
        // Updates and Tools

        public void ReloadLabels()
        {
            this.LoadLabels();
            // Layout follows the label reload so positions are recomputed with the current display
            // scale.
            this.LayoutHud();
        }

        public void LoadLabels()
        {
            _menuCaps = null;
            _shortTitleCaps = null;
            _menuCaps = Localizer.Get("Common_ButtonMenuCaps");
            _shortTitleCaps = Localizer.Get("Tutorial_ButtonTitleShortCaps");
        }

        public void LayoutHud()
        {
            if (Platform2.IsMobileDetected())
            {
                // Mobile boxes are 100 units wide times the font scale and 40 tall.
                // _bottomButtonTop is used everywhere as the box height, not as a y position.
                _bottomButtonWidth = 100.0f * _game.Display.FontScale.X;
                _bottomButtonTop = 40.0f;
                _bottomButtonLeft = 0.0f;
                _textYOffset = 0.0f;
                // The text shade offset is scaled by the display's per-axis adjustment, and mobile
                // uses twice the desktop offsets.
                _menuButtonShadeOffset.X = ShadeOffsetX * _game.Display.XAdjustment;
                _menuButtonShadeOffset.Y = ShadeOffsetY * _game.Display.YAdjustment;
                _menuButtonColour = _scoreTimeColourMobile;
            }
            else
            {
                _bottomButtonWidth = 70.0f * _game.Display.FontScale.X;
                _bottomButtonTop = 20.0f;
                _bottomButtonLeft = 0.0f;
                _textYOffset = 0.0f;
                _menuButtonShadeOffset.X = ShadeOffsetX2 * _game.Display.XAdjustment;
                _menuButtonShadeOffset.Y = ShadeOffsetY2 * _game.Display.YAdjustment;
                _menuButtonColour = _scoreTimeColour;
            }

            // Worked desktop case with a font scale of 1: width 70 and height 20 give the left
            // centre 35, right box left 570 and centre 605, middle width 105 and left 535, bottom
            // row y 460 with its text at 470, and top-row text at 10.
            _bottomButtonCenter = _bottomButtonLeft + (_bottomButtonWidth / 2);
            _rightButtonLeft = 640 - _bottomButtonWidth;
            _rightButtonCenter = _rightButtonLeft + (_bottomButtonWidth / 2);

            _middleButtonWidth = _bottomButtonWidth * 1.5f;
            _middleButtonLeft = 640 - _middleButtonWidth;
            _middleButtonCenter = _middleButtonLeft + (_middleButtonWidth / 2);
            _middleButtonTextOffset = _textYOffset + (_bottomButtonTop / 2);
            _bottomButtonBottom = 480 - _bottomButtonTop;
            _bottomButtonBottomButtonMiddle = _bottomButtonBottom + (_bottomButtonTop / 2);
        }

        public float GetColumnWidth()
        {
            return _bottomButtonWidth;
        }

        public void EndFrame(bool setInputTime = true)
        {
            // Calls BackButtonDown on the surface every time; setInputTime only controls the
            // SetHideDelay(-1) call on _main.r(), which is skipped when that returns null.
            _game.Surface.BackButtonDown();

            if (setInputTime)
            {
                _main.r()?.SetHideDelay(-1);
            }
        }

        public void Tick()
        { }

        //=======================================================================
        // Main UI

        public void DrawHud()
        {
            // On mobile, drawing is left to other code; this call only keeps _timeLine current.
            if (Platform2.IsMobileDetected())
            {
                this.GetClockText();
                return;
            }
            else if (_main.GetRenderer().IsAdOpen())
            {
                return;
            }
            else if (!_main.Settings(false).Misc.ShowScore && !_main.Settings(false).Misc.ShowTime && !_main.Settings(false).Misc.ShowClock &&
                0 >= _menuFadeLevel)
            {
                return;
            }

            // Clock placement: 1 (top-left) when both score and time are shown, 2 (the right box)
            // when the score is hidden, and 0 (the bottom-left box) when the score is shown but
            // the time is hidden.
            sbyte clockMode = 1;
            if (!_main.Settings(false).Misc.ShowScore)
            {
                clockMode = 2;
            }
            else if (!_main.Settings(false).Misc.ShowTime)
            {
                clockMode = 0;
            }

            // Drawing restores the transform at the end only if it was saved here.
            bool pv = _game.Surface.SaveCurrentTransform(true);
            // Shade settings are switched on only for a blend below 1, and the same test switches
            // them off again after the boxes.
            if (_main.Settings(false).Misc.ScoreTimeBlend < 1.0f)
            {
                _game.Surface.SetToShadeSettings();
            }

            if (_main.Settings(false).Misc.ShowTime)
            {
                _main.BlackBoxes.SetBounds(_bottomButtonLeft, _bottomButtonBottom, _bottomButtonWidth, _bottomButtonTop);
                _main.BlackBoxes.DrawWithColour(ref _scoreTimeBGColour);
            }

            if (_main.Settings(false).Misc.ShowScore)
            {
                // Append score box to the bottom
                _main.BlackBoxes.SetBounds(_rightButtonLeft, _bottomButtonBottom, _bottomButtonWidth, _bottomButtonTop);
                _main.BlackBoxes.DrawWithColour(ref _scoreTimeBGColour);
            }

            if (_main.Settings(false).Misc.ShowClock)
            {
                switch (clockMode)
                {
                    case 0:
                        _main.BlackBoxes.SetBounds(_bottomButtonLeft, _bottomButtonBottom, _bottomButtonWidth, _bottomButtonTop);
                        break;
                    case 1:
                        // The clock box sits at the top of the screen (y = _textYOffset) in this
                        // mode.
                        _main.BlackBoxes.SetBounds(_bottomButtonLeft, _textYOffset, _bottomButtonWidth, _bottomButtonTop);
                        break;
                    case 2:
                        _main.BlackBoxes.SetBounds(_rightButtonLeft, _bottomButtonBottom, _bottomButtonWidth, _bottomButtonTop);
                        break;
                    default:
                        break;
                }
                _main.BlackBoxes.DrawWithColour(ref _scoreTimeBGColour);
            }

            if (_main.Settings(false).Misc.ScoreTimeBlend < 1.0f)
            {
                _game.Surface.SetToPreShadeSettings();
            }

            _main.GetUserText().SetFineTuneTransformPosition(ref _menuButtonShadeOffset);
            _main.GetUserText().SetOptionsWithFade(_menuButtonColour.R, _menuButtonColour.G, _menuButtonColour.B, _main.Settings(false).Misc.ScoreTimeBlend);
            _main.GetUserText().BeginBatch(1);
            if (_main.Settings(false).Misc.ShowTime)
            {
                _main.GetUserText().RenderText(_bottomButtonCenter, _bottomButtonBottomButtonMiddle, _main.GetTimeKeeper().GetDisplayText(), false);
            }
            if (_main.Settings(false).Misc.ShowScore)
            {
                // In a time trial the right box shows the short title label instead of the score;
                // when that label has not loaded, nothing is drawn there.
                if (!_main.GetMatch().HasTimeTrialInfo())
                {
                    if (_main.Settings(false).Misc.ShowScore)
                    {
                        _main.GetUserText().RenderText(_rightButtonCenter, _bottomButtonBottomButtonMiddle, _main.GetScoreKeeper().GetScoreDisplayText(), false);
                    }
                }
                else if (_shortTitleCaps != null)
                {
                    _main.GetUserText().RenderText(_rightButtonCenter, _bottomButtonBottomButtonMiddle, _shortTitleCaps, false);
                }
            }
            // The clock text is also skipped while an ad is open, even though its box was drawn
            // above.
            if (_main.Settings(false).Misc.ShowClock && !_main.GetRenderer().IsAdOpen())
            {
                switch (clockMode)
                {
                    case 0:
                        _main.GetUserText().RenderText(_bottomButtonCenter, _bottomButtonBottomButtonMiddle, this.GetClockText(), false);
                        break;
                    case 1:
                        // Top-row text is centred at half the box height, matching the clock box
                        // placed at y = _textYOffset.
                        _main.GetUserText().RenderText(_bottomButtonCenter, _middleButtonTextOffset, this.GetClockText(), false);
                        break;
                    case 2:
                        _main.GetUserText().RenderText(_rightButtonCenter, _bottomButtonBottomButtonMiddle, this.GetClockText(), false);
                        break;
                    default:
                        break;
                }
            }
            _main.GetUserText().FinishBatch();
            this.DrawTitleFade();
            if (pv)
            {
                _game.Surface.ClearTransformSettings();
            }
        }
        /// <summary>
        /// Draws the menu button in the top-right box, scaled by _menuFadeLevel. It does nothing on
        /// mobile, at a level of exactly 0, or while an ad is open.
        /// </summary>
        public void DrawTitleFade()
        {
            if (Platform2.IsMobileDetected())
            {
                return;
            }

            if (_menuFadeLevel == 0.0f)
            {
                return;
            }
            else if (_main.GetRenderer().IsAdOpen())
            {
                return;
            }

            bool pv = _game.Surface.SaveCurrentTransform(true);
            _game.Surface.SetToShadeSettings();

            _main.BlackBoxes.SetBounds(_rightButtonLeft, 0.0f, _bottomButtonWidth, _bottomButtonTop);

            // Part-way through a fade, the box is white with alpha level times blend (for example
            // 0.5 × 0.8 = 0.4); at exactly 1 it uses the normal background colour.
            if (_menuFadeLevel != 1.0f)
            {
                ColourRGBA fadeColour = new ColourRGBA(1.0f, 1.0f, 1.0f, _menuFadeLevel * _main.Settings(false).Misc.ScoreTimeBlend);
                _main.BlackBoxes.DrawWithColour(ref fadeColour);
            }
            else
            {
                _main.BlackBoxes.DrawWithColour(ref _scoreTimeBGColour);
            }

            _game.Surface.SetToPreShadeSettings();

            _main.GetUserText().BeginBatch(1);
            _main.GetUserText().SetFineTuneTransformPosition(ref _menuButtonShadeOffset);
            // Text alpha follows the same product as the box, so text and box fade together.
            _main.GetUserText().SetOptionsWithFade(_menuButtonColour.R, _menuButtonColour.G, _menuButtonColour.B, _menuFadeLevel * _main.Settings(false).Misc.ScoreTimeBlend);
            if (_menuCaps != null)
            {
                _main.GetUserText().RenderText(_rightButtonCenter, _middleButtonTextOffset, _menuCaps, false);
            }
            _main.GetUserText().FinishBatch();

            if (pv)
            {
                _game.Surface.ClearTransformSettings();
            }
        }

        /// <summary>
        /// Renders the bar from the given top down to the bottom of the screen (640x480).
        /// </summary>
        /// <param name="top">Top of the bar</param>
        /// <param name="offsetScale">Scale for the text shade offset</param>
        /// <param name="placeHolderType">0: Time and score, otherwise platforms</param>
        public void DrawCredits(float top, float offsetScale, sbyte placeHolderType)
        {
            // The bar runs from top to the bottom edge: a top of 440 gives a height of 40 and a
            // text centre at 460.
            bool pv = _game.Surface.SaveCurrentTransform(true);
            float height = 480.0f - top;
            float barCenter = top + (height / 2);
            _game.Surface.SetToShadeSettings();
            // Type 0 uses a faint 0.2 tint, and any other type uses 0.4.
            if (placeHolderType == 0)
            {
                _main.BlackBoxes.SetTintRgba(1.0f, 1.0f, 1.0f, 0.2f);
            }
            else
            {
                _main.BlackBoxes.SetTintRgba(1.0f, 1.0f, 1.0f, 0.4f);
            }
            _main.BlackBoxes.DrawThreeSlice(new Dimension(0.0f, top, 640.0f, height), 15.0f, 0.25f, true, true);
            _game.Surface.SetToPreShadeSettings();

            // The shade offset is scaled by offsetScale only for this bar; the stored offset is
            // not changed.
            _main.GetUserText().SetFineTuneTransformPosition(_menuButtonShadeOffset.X * offsetScale, _menuButtonShadeOffset.Y * offsetScale);
            _main.GetUserText().BeginBatch(1);
            if (placeHolderType == 0)
            {
                _main.GetUserText().SetOptionsWithFade(_menuButtonColour.R, _menuButtonColour.G, _menuButtonColour.B, 0.35f);
                // Time and score are centred at x 160 and 480, the quarter points of the 640-wide
                // bar, with fixed labels at 10 (left-aligned), 320 (centred) and 630
                // (right-aligned).
                _main.GetUserText().RenderText(160.0f, barCenter, _main.GetTimeKeeper().GetDisplayText(), false);
                _main.GetUserText().RenderText(480.0f, barCenter, _main.GetScoreKeeper().GetScoreDisplayText(), false);
                _main.GetUserText().SetOptionsWithFade(_menuButtonColour.R, _menuButtonColour.G, _menuButtonColour.B, 0.7f);
                _main.GetUserText().RenderText(10.0f, barCenter, FontFace.Alignment.Left, FontFace.RenderAlign.Middle, new LocalizedText("Solitaire 3D"), false);
                _main.GetUserText().RenderText(320.0f, barCenter, new LocalizedText(_main.GetGameClass().GetName()), false);
                _main.GetUserText().RenderText(630.0f, barCenter, FontFace.Alignment.Right, FontFace.RenderAlign.Middle, new LocalizedText("CardStudio.example"), false);
            }
            else
            {
                _main.GetUserText().SetOptionsWithFade(_menuButtonColour.R, _menuButtonColour.G, _menuButtonColour.B, 1.0f);
                _main.GetUserText().RenderText(10.0f, barCenter, FontFace.Alignment.Left, FontFace.RenderAlign.Middle, new LocalizedText("For Macs, PCs, iPhones, iPads & Android"), false);
                _main.GetUserText().RenderText(630.0f, barCenter, FontFace.Alignment.Right, FontFace.RenderAlign.Middle, new LocalizedText("CardStudio.example"), false);
            }
            _main.GetUserText().FinishBatch();

            if (pv)
            {
                _game.Surface.ClearTransformSettings();
            }
        }
        /// <summary>
        /// Returns one shared LocalizedText and rewrites its text only on the first call, or once
        /// TotalAppTime has advanced 60 since the last rewrite.
        /// </summary>
        public LocalizedText GetClockText()
        {
            if (!_lastClockUpdateAt.HasValue || _game.TotalAppTime - _lastClockUpdateAt.Value >= 60)
            {
                Clock currentTime = Clock.Now();
                // Hours above 12 drop by 12, and minutes are padded to two digits: 15:07 becomes
                // "3:07" and 9:05 stays "9:05".
                if (currentTime.Hour > 12)
                {
                    currentTime.Hour -= 12;
                }
                if (_timeLine == null)
                {
                    _timeLine = new LocalizedText("");
                }
                _timeLine.ReplaceText(currentTime.Hour.ToString() + ":" + currentTime.Minute.ToString("D2"));
                _lastClockUpdateAt = _game.TotalAppTime;
                if (Platform2.IsMobileDetected())
                {
                    _main.bvp(false).M().A(_timeLine);
                }
            }
            return (_timeLine);
        }

        //=======================================================================
        // Menu Button

        public void StartMenuFade(bool fast)
        {
            if (Platform2.IsMobileDetected())
            {
                return;
            }
            else if (_lastInputAt > 0.0 && _game.TotalAppTime < _lastInputAt + 0.5)
            {
                return;
            }

            _showMenuButton = true;
            // Fast jumps straight to full visibility and starts no hide timer; slow fades in and
            // sets _hiding so UpdateMenuFade acts 0.5 later.
            if (fast)
            {
                _menuFadeLevel = 1.0f;
            }
            _hiding = !fast;
            _lastInputAt = _game.TotalAppTime;
        }

        public void ResetMenuFade()
        {
            if (Platform2.IsMobileDetected())
            {
                return;
            }
            else if (!_main.Settings(false).Misc.HideMenuButton)
            {
                return;
            }

            _showMenuButton = false;
            _lastInputAt = 0.0;
            _hiding = false;
        }

        public bool IsMenuVisible()
        {
            return _showMenuButton;
        }

        public void ResetClockTimer()
        {
            // Setting this to 0 makes the throttled update in UpdateMenuFade run on every call
            // from then on.
            _inPuzzleInactivityCheck = 0.0;
        }

        /// <summary>
        /// Per-frame step that returns true when the menu fade or hide state changed. noUpdates
        /// freezes the fade in both directions; a missing app returns false before anything runs.
        /// </summary>
        public bool UpdateMenuFade(bool noUpdates)
        {
            if (_main.GetApp(true) == null)
            {
                return (false);
            }

            if (_main.GetTimed() != null)
            {
                // The throttled update runs unless the battery display option is FullResult, and
                // only once TotalAppTime has reached _inPuzzleInactivityCheck.
                if ((GG.BatteryForceOption)_main.Settings(false).Misc.BatteryShowType != GG.BatteryForceOption.FullResult && _game.TotalAppTime >= _inPuzzleInactivityCheck)
                {
                    _main.GetTimed().UpdateThrottled();
                }
            }

            if (Platform2.IsMobileDetected())
            {
                return false;
            }

            // Keeps the box alpha equal to the current blend setting, so boxes drawn with the
            // background colour follow it.
            if (_scoreTimeBGColour.A != _main.Settings(false).Misc.ScoreTimeBlend)
            {
                _scoreTimeBGColour.A = _main.Settings(false).Misc.ScoreTimeBlend;
            }

            bool hadUpdate = false;
            if (_showMenuButton && !noUpdates && _main.GetState() == GameSession.GameState.Playing && !_main.GetRenderer().IsAdOpen())
            {
                if (_menuFadeLevel < 1.0f)
                {
                    // The fade-in rate is 2 per unit of Elapsed, so from 0 it takes 0.5 to reach 1
                    // (for example, 0.2 per frame at an Elapsed of 0.1), clamped at 1.
                    _menuFadeLevel += 2.0f * _game.Elapsed;
                    if (_menuFadeLevel > 1.0f)
                    {
                        _menuFadeLevel = 1.0f;
                    }

                    hadUpdate = true;
                }
                if (_hiding)
                {
                    if (_lastInputAt == 0.0)
                    {
                        _lastInputAt = _game.TotalAppTime;
                    }
                    // 0.5 after the slow start, _main.D(false).A() runs once and the hide timer
                    // clears.
                    if (_game.TotalAppTime - _lastInputAt > 0.5)
                    {
                        _main.D(false).A();
                        _lastInputAt = 0.0;
                        _hiding = false;
                        hadUpdate = true;
                    }
                }
                // With HideMenuButton on, the button is hidden once more than 1.0 has passed since
                // _lastInputAt.
                if (_main.Settings(false).Misc.HideMenuButton && _game.TotalAppTime > _lastInputAt + 1.0)
                {
                    ResetMenuFade();
                }
            }
            else if (!noUpdates)
            {
                _lastInputAt = 0.0;
                if (_menuFadeLevel > 0.0f)
                {
                    // Fading out at 0.333 per unit of Elapsed takes about 3 from fully visible,
                    // clamped at 0.
                    _menuFadeLevel -= 0.333f * _game.Elapsed;
                    if (_menuFadeLevel < 0.0f)
                    {
                        _menuFadeLevel = 0.0f;
                    }
                    _lastInputAt = 0.0;
                    _hiding = false;
                    hadUpdate = true;
                }
            }
            return hadUpdate;
        }

        /// <summary>
        /// Colour of the HUD texts.
        /// </summary>
        public void SetColour(float r, float g, float b)
        {
            _menuButtonColour = new ColourRGB(r, g, b);
        }

        // Names the callers use.
        public void A(bool setInputTime) => EndFrame(setInputTime);
        public void a() => LoadLabels();
        public void a(bool fast) => StartMenuFade(fast);
        public void C() => Tick();
        public void E() => ResetMenuFade();

        /// <summary>
        /// The text colour on mobile, chosen by LayoutHud; the next line is the desktop colour.
        /// </summary>
        static readonly ColourRGB _scoreTimeColourMobile = new ColourRGB(0.7f, 0.65f, 0.5f);
        static readonly ColourRGB _scoreTimeColour = new ColourRGB(0.7f, 0.6f, 0.4f);

        /// <summary>
        /// Mobile text shade offsets in virtual units before display adjustment; the X2 and Y2
        /// constants are the desktop halves.
        /// </summary>
        private const float ShadeOffsetX = 1.8f;
        private const float ShadeOffsetY = 2.0f;
        private const float ShadeOffsetX2 = 0.9f;
        private const float ShadeOffsetY2 = 1.0f;

        private GameBoard _game;
        private GameSession _main;
        /// <summary>
        /// Runs from 0 (hidden) to 1 (fully shown); UpdateMenuFade moves it, and the draw methods
        /// scale alpha by it.
        /// </summary>
        private float _menuFadeLevel;
        private bool _hiding;
        /// <summary>
        /// 0 means no input has been recorded; otherwise it holds the TotalAppTime used for the 0.5
        /// debounce and the hide timers.
        /// </summary>
        private double _lastInputAt;
        private bool _showMenuButton;
        private LocalizedText _menuCaps;
        private LocalizedText _shortTitleCaps;
        private LocalizedText _timeLine;
        private float _bottomButtonTop;
        private float _bottomButtonWidth;
        private float _bottomButtonLeft;
        private float _bottomButtonCenter;
        private float _rightButtonLeft;
        private float _rightButtonCenter;
        private float _middleButtonWidth;
        private float _middleButtonLeft;
        private float _middleButtonCenter;
        private float _textYOffset;
        private float _middleButtonTextOffset;
        private float _bottomButtonBottom;
        private float _bottomButtonBottomButtonMiddle;
        private ColourRGB _menuButtonColour;
        private Vector2 _menuButtonShadeOffset;
        private double _inPuzzleInactivityCheck;
        /// <summary>
        /// Null until the first GetClockText call, which forces the first clock text to be built
        /// immediately.
        /// </summary>
        private double? _lastClockUpdateAt;
        /// <summary>
        /// Starts fully transparent; UpdateMenuFade sets its alpha to the blend setting before it
        /// is drawn.
        /// </summary>
        private ColourRGBA _scoreTimeBGColour = new ColourRGBA(1.0f, 1.0f, 1.0f, 0.0f);

    }

}

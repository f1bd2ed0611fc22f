/*
 * Turns the first game pad's polled state into CursorEvent callbacks and keeps an optional cursor
 * sprite and the system mouse pointer in step with how the user is steering. PollGamePad, called
 * once per update, compares the new state with previousState, reports connects, stick axes and
 * button edges, drives per-button auto-repeat, and moves the cursor between a mouse mode and a pad
 * mode. Before any input counts, both sticks must read neutral; if they stay off-centre past a
 * deadline, controllers are disabled and the pad is re-checked for a while. RouteEvent turns those
 * events into WindowInput codes, and the nested Settings struct holds, defaults and validates
 * every tunable value.
 */
using System;
using System.Runtime.InteropServices;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

using Common;
using App.Pictures;
using Engine;

namespace Tutorials
{
    /// <summary>
    /// Holds edge-detection, repeat and cursor-mode state for PlayerIndex.One only; all of its
    /// timers advance only when PollGamePad runs.
    /// </summary>
    public class GamePadCursor
    {
        private const double ReconnectCheckInterval = 1d;
        private const int ButtonCount = 12;
        private const double RepeatDelay = 0.5;
        private const double RepeatInterval = 0.1;
        private const float SettingsCurrentVersion = 1f;

        /// <summary>
        /// Bounds checked by Settings.SetDefaultSettingsIfNotOk; any value outside its Min..Max
        /// range makes the whole settings struct fall back to defaults.
        /// </summary>
        public const float MinStickSensitivity = 1f;
        public const float MaxStickSensitivity = 25f;
        public const float DefaultStickSensitivity = 4f;
        public const float MinCursorAlpha = 0.1f;
        public const float MaxCursorAlpha = 1f;
        public const float MinRepeatSpeed = 0.5f;
        public const float MaxRepeatSpeed = 1.5f;
        public const float DefaultRepeatSpeed = 1f;
        public const float StickDeadZone = 0.01f;
        public const float CursorFadeStep = 0.1f;

        private GameContext game;
        private CursorEventHandler eventHandler;
        /// <summary>
        /// Last pad state that produced a change; each poll diffs against it, and
        /// ApplyStickMovement reads the left stick from it. Its default value reads as
        /// disconnected, so the first connected poll reports ControllerConnected rather than button
        /// presses.
        /// </summary>
        public GamePadState previousState;
        /// <summary>
        /// One slot per GamePadButton value, indexed by that enum's integer; a non-null NextRepeat
        /// marks the button as held.
        /// </summary>
        private ButtonRepeatState[] buttonStates;
        /// <summary>
        /// True while at least one slot has a pending repeat; lets PollGamePad skip the twelve
        /// CheckRepeat calls when nothing is held.
        /// </summary>
        private bool anyButtonHeld;
        private Settings currentSettings;
        private CursorSprite cursor;
        private TouchController touch;
        /// <summary>
        /// mouseMode true means the system pointer is in charge; mouseMoveCount is one counter that
        /// pad activity lowers by 5 and MoveCursor raises by 1, switching the mode at 0 and at 100.
        /// </summary>
        private bool mouseMode;
        private int mouseMoveCount;
        private bool cursorEnabled;
        /// <summary>
        /// Gate that holds back all input until both sticks read neutral; neutralDeadline is a
        /// wall-clock time, set on the first gated poll, after which an off-centre stick disables
        /// controllers.
        /// </summary>
        private bool waitForNeutral;
        private DateTime? neutralDeadline;
        /// <summary>
        /// The reconnect fields use game.ElapsedSeconds, not the wall clock: nextReconnectCheck
        /// spaces checks one second apart and reconnectDeadline ends the attempts sixty seconds
        /// after they start.
        /// </summary>
        private bool reconnectPending;
        private double? nextReconnectCheck;
        private double? reconnectDeadline;

        public delegate void CursorEventHandler(CursorEvent cursorEvent);

        /// <summary>
        /// Payload passed to the handler: buttons use State, stick axes use Value. A constructor
        /// that leaves State unset keeps its default, Pressed (0), so IsPressed is true for
        /// connection and stick events.
        /// </summary>
        public class CursorEvent
        {
            public CursorEventKind Kind;
            public float Value;
            public PressState State;

            public CursorEvent(CursorEventKind kind)
            {
                Kind = kind;
            }

            public CursorEvent(CursorEventKind kind, PressState state)
            {
                Kind = kind;
                State = state;
            }

            /// <summary>
            /// Maps the framework's two-valued ButtonState onto Pressed or Released; Repeated only
            /// comes from CheckRepeat.
            /// </summary>
            public CursorEvent(CursorEventKind kind, ButtonState buttonState)
            {
                Kind = kind;
                if (buttonState == ButtonState.Pressed) { State = PressState.Pressed; } else { State = PressState.Released; }
            }

            public CursorEvent(CursorEventKind kind, float value)
            {
                Kind = kind;
                Value = value;
            }

            public bool IsPressed()
            {
                return State == PressState.Pressed;
            }

            public bool IsRepeat()
            {
                return State == PressState.Repeated;
            }

            public bool IsDownOrRepeat()
            {
                return (State == PressState.Pressed || State == PressState.Repeated);
            }

            public bool IsReleased()
            {
                return State == PressState.Released;
            }
        }

        /// <summary>
        /// Per-button repeat bookkeeping. Button is the event kind reported for this slot, which is
        /// not always the kind its name suggests; see the constructor's slot table.
        /// </summary>
        private class ButtonRepeatState
        {
            public CursorEventKind Button;
            /// <summary>
            /// Null while released; otherwise the wall-clock time at which the next Repeated event
            /// is due.
            /// </summary>
            public DateTime? NextRepeat;
            public bool HasRepeated;

            public override string ToString()
            {
                return string.Format("{0} + (R:{1})", Button, BoolText.ToText(HasRepeated));
            }
        }

        /// <summary>
        /// Integer values are indices into buttonStates and must stay within 0..ButtonCount-1.
        /// Slots 5 and 7 are fed by the left and right triggers in PollGamePad, whatever their
        /// names.
        /// </summary>
        private enum GamePadButton : int
        {
            AButton = 0,
            BButton = 1,
            XButton = 2,
            YButton = 3,
            LeftShoulderButton = 4,
            LeftThumbstickLeft = 5,
            RightShoulderButton = 6,
            LeftThumbstickRight = 7,
            DPadLeft = 8,
            DPadRight = 9,
            DPadUp = 10,
            DPadDown = 11,
        }

        /// <summary>
        /// APressed through RightShoulderReleased label the twelve repeat slots, so one such kind
        /// stands for one physical button in any press state, not for a press or a release.
        /// </summary>
        public enum CursorEventKind : int
        {
            ControllerConnected = 0,
            ControllerDisconnected = 1,
            APressed = 2,
            AReleased = 3,
            BPressed = 4,
            BReleased = 5,
            XPressed = 6,
            XReleased = 7,
            YPressed = 8,
            YReleased = 9,
            LeftShoulderPressed = 10,
            LeftShoulderReleased = 11,
            RightShoulderPressed = 12,
            RightShoulderReleased = 13,
            LeftStickX = 14,
            LeftStickY = 15,
            RightStickX = 16,
            RightStickY = 17,
            LeftStickClick = 18,
            RightStickClick = 19,
            BackPressed = 20,
            StartPressed = 21,
        }

        /// <summary>
        /// Pressed is 0, so it is the value an unset CursorEvent.State holds.
        /// </summary>
        public enum PressState : int
        {
            Pressed = 0,
            Repeated = 1,
            Released = 2,
        }

        /// <summary>
        /// Forwards one cursor event to a WindowInput; null arguments or a window that is not on
        /// are logged and dropped. For button kinds the event's State, not the kind name, decides
        /// IsDown and IsRepeat.
        /// </summary>
        public static void RouteEvent(CursorEvent cursorEvent, WindowInput window)
        {
            if (cursorEvent == null || window == null) { Log.NullArgument(null); return; }
            if (!window.IsOn()) { Log.Warn("MWin is not on."); return; }
            switch (cursorEvent.Kind)
            {
                // The twelve button cases follow slot order 0 to 11 and map to A, B, X, Y, left
                // shoulder, left trigger, right shoulder, right trigger, then d-pad left, right,
                // up and down.
                case CursorEventKind.APressed:
                    window.ProcessInput(new WindowInput.InputEvent()
                    {
                        Code = WindowInput.InputCode.ButtonA,
                        IsDown = cursorEvent.IsDownOrRepeat(),
                        IsRepeat = cursorEvent.IsRepeat()
                    });
                    break;
                // Example: pressing B hits slot 1, whose kind is AReleased, so PollGamePad emits
                // AReleased with state Pressed and this case sends ButtonB with IsDown true;
                // letting go sends ButtonB with IsDown false.
                case CursorEventKind.AReleased:
                    window.ProcessInput(new WindowInput.InputEvent()
                    {
                        Code = WindowInput.InputCode.ButtonB,
                        IsDown = cursorEvent.IsDownOrRepeat(),
                        IsRepeat = cursorEvent.IsRepeat()
                    });
                    break;
                case CursorEventKind.BPressed:
                    window.ProcessInput(new WindowInput.InputEvent()
                    {
                        Code = WindowInput.InputCode.ButtonX,
                        IsDown = cursorEvent.IsDownOrRepeat(),
                        IsRepeat = cursorEvent.IsRepeat()
                    });
                    break;
                case CursorEventKind.BReleased:
                    window.ProcessInput(new WindowInput.InputEvent()
                    {
                        Code = WindowInput.InputCode.ButtonY,
                        IsDown = cursorEvent.IsDownOrRepeat(),
                        IsRepeat = cursorEvent.IsRepeat()
                    });
                    break;
                case CursorEventKind.XPressed:
                    window.ProcessInput(new WindowInput.InputEvent()
                    {
                        Code = WindowInput.InputCode.LeftShoulder,
                        IsDown = cursorEvent.IsDownOrRepeat(),
                        IsRepeat = cursorEvent.IsRepeat()
                    });
                    break;
                case CursorEventKind.XReleased:
                    window.ProcessInput(new WindowInput.InputEvent()
                    {
                        Code = WindowInput.InputCode.LeftTrigger,
                        IsDown = cursorEvent.IsDownOrRepeat(),
                        IsRepeat = cursorEvent.IsRepeat()
                    });
                    break;
                case CursorEventKind.YPressed:
                    window.ProcessInput(new WindowInput.InputEvent()
                    {
                        Code = WindowInput.InputCode.RightShoulder,
                        IsDown = cursorEvent.IsDownOrRepeat(),
                        IsRepeat = cursorEvent.IsRepeat()
                    });
                    break;
                case CursorEventKind.YReleased:
                    window.ProcessInput(new WindowInput.InputEvent()
                    {
                        Code = WindowInput.InputCode.RightTrigger,
                        IsDown = cursorEvent.IsDownOrRepeat(),
                        IsRepeat = cursorEvent.IsRepeat()
                    });
                    break;
                case CursorEventKind.LeftShoulderPressed:
                    window.ProcessInput(new WindowInput.InputEvent()
                    {
                        Code = WindowInput.InputCode.DPadLeft,
                        IsDown = cursorEvent.IsDownOrRepeat(),
                        IsRepeat = cursorEvent.IsRepeat()
                    });
                    break;
                case CursorEventKind.LeftShoulderReleased:
                    window.ProcessInput(new WindowInput.InputEvent()
                    {
                        Code = WindowInput.InputCode.DPadRight,
                        IsDown = cursorEvent.IsDownOrRepeat(),
                        IsRepeat = cursorEvent.IsRepeat()
                    });
                    break;
                case CursorEventKind.RightShoulderPressed:
                    window.ProcessInput(new WindowInput.InputEvent()
                    {
                        Code = WindowInput.InputCode.DPadUp,
                        IsDown = cursorEvent.IsDownOrRepeat(),
                        IsRepeat = cursorEvent.IsRepeat()
                    });
                    break;
                case CursorEventKind.RightShoulderReleased:
                    window.ProcessInput(new WindowInput.InputEvent()
                    {
                        Code = WindowInput.InputCode.DPadDown,
                        IsDown = cursorEvent.IsDownOrRepeat(),
                        IsRepeat = cursorEvent.IsRepeat()
                    });
                    break;
                // Stick axes carry only Value; IsDown and IsRepeat keep their defaults.
                case CursorEventKind.LeftStickX:
                    window.ProcessInput(new WindowInput.InputEvent()
                    {
                        Code = WindowInput.InputCode.LeftStickX,
                        Value = cursorEvent.Value
                    });
                    break;
                case CursorEventKind.LeftStickY:
                    window.ProcessInput(new WindowInput.InputEvent()
                    {
                        Code = WindowInput.InputCode.LeftStickY,
                        Value = cursorEvent.Value
                    });
                    break;
                case CursorEventKind.RightStickX:
                    window.ProcessInput(new WindowInput.InputEvent()
                    {
                        Code = WindowInput.InputCode.RightStickX,
                        Value = cursorEvent.Value
                    });
                    break;
                case CursorEventKind.RightStickY:
                    window.ProcessInput(new WindowInput.InputEvent()
                    {
                        Code = WindowInput.InputCode.RightStickY,
                        Value = cursorEvent.Value
                    });
                    break;
                // Back and Start drop Repeated events and report down only for Pressed, so a
                // Released event sends IsDown false.
                case CursorEventKind.BackPressed:
                    if (!cursorEvent.IsRepeat())
                    {
                        window.ProcessInput(new WindowInput.InputEvent()
                        {
                            Code = WindowInput.InputCode.Back,
                            IsDown = cursorEvent.IsPressed()
                        });
                    }
                    break;
                case CursorEventKind.StartPressed:
                    if (!cursorEvent.IsRepeat())
                    {
                        window.ProcessInput(new WindowInput.InputEvent()
                        {
                            Code = WindowInput.InputCode.Start,
                            IsDown = cursorEvent.IsPressed()
                        });
                    }
                    break;
                // Stick clicks, ControllerConnected and ControllerDisconnected reach no window
                // input here.
                case CursorEventKind.LeftStickClick:
                    break;
                case CursorEventKind.RightStickClick:
                    break;
            }
        }

        /// <summary>
        /// Settings are assigned first because the optional cursor sprite is configured from them;
        /// initialSettings is taken as given without validation, and null means a fresh default
        /// set.
        /// </summary>
        public GamePadCursor(GameContext context, CursorEventHandler handler, Settings? initialSettings = null, bool useCursor = false, bool useTouch = false)
        {
            game = context;
            eventHandler = handler;
            if (initialSettings != null)
            {
                currentSettings = (Settings)initialSettings;
            }
            else
            {
                currentSettings = new Settings(true);
            }
            // Starts in mouse mode with the counter at 20, so when CursorShowType is 0, four
            // stick-change polls (20 − 4×5 = 0) or one d-pad change switch to pad mode.
            mouseMode = true;
            mouseMoveCount = 20;
            cursorEnabled = true;
            if (useCursor)
            {
                cursor = new CursorSprite(game);
                cursor.CursorType(currentSettings.CursorType);
                cursor.Scale(currentSettings.CursorSize);
                cursor.Alpha(currentSettings.CursorAlpha);
                cursor.Direction(currentSettings.CursorDir);
                // Lets other code query or set sprite visibility through CursorVisible; registered
                // only when a sprite exists.
                game.CursorVisibilityCallback = new GameContext.CursorVisibilityHandler(CursorVisible);
                UpdateMouseVisibility();
            }
            if (useTouch)
            {
                touch = new TouchController(game, this);
            }
            // Slot table: the index is the GamePadButton value and Button is the kind reported.
            // Its order must match RouteEvent's cases, which map these kinds back to window input
            // codes.
            buttonStates = new ButtonRepeatState[ButtonCount];
            buttonStates[0] = new ButtonRepeatState() { Button = CursorEventKind.APressed };
            buttonStates[1] = new ButtonRepeatState() { Button = CursorEventKind.AReleased };
            buttonStates[2] = new ButtonRepeatState() { Button = CursorEventKind.BPressed };
            buttonStates[3] = new ButtonRepeatState() { Button = CursorEventKind.BReleased };
            buttonStates[4] = new ButtonRepeatState() { Button = CursorEventKind.XPressed };
            buttonStates[5] = new ButtonRepeatState() { Button = CursorEventKind.XReleased };
            buttonStates[6] = new ButtonRepeatState() { Button = CursorEventKind.YPressed };
            buttonStates[7] = new ButtonRepeatState() { Button = CursorEventKind.YReleased };
            buttonStates[8] = new ButtonRepeatState() { Button = CursorEventKind.LeftShoulderPressed };
            buttonStates[9] = new ButtonRepeatState() { Button = CursorEventKind.LeftShoulderReleased };
            buttonStates[10] = new ButtonRepeatState() { Button = CursorEventKind.RightShoulderPressed };
            buttonStates[11] = new ButtonRepeatState() { Button = CursorEventKind.RightShoulderReleased };
            // Begins gated, so nothing is reported until both sticks are seen neutral.
            waitForNeutral = true;
        }

        /// <summary>
        /// Settings is a struct, so this returns a copy; changes to it take effect only when passed
        /// back through SetSettings.
        /// </summary>
        public Settings GetSettings() { return currentSettings; }

        /// <summary>
        /// Stick Senitivity.
        /// </summary>
        public float GetStickSensitivity() { return currentSettings.StickSensitivity; }

        /// <summary>
        /// Copies the whole struct, then pushes to the sprite only the properties that differ from
        /// its current values. Only a cursor type change re-evaluates pointer visibility here.
        /// </summary>
        public void SetSettings([In] ref Settings settings)
        {
            currentSettings = settings;
            if (cursor != null)
            {
                if (cursor.CursorType() != currentSettings.CursorType)
                {
                    cursor.CursorType(currentSettings.CursorType);
                    UpdateMouseVisibility();
                }

                if (cursor.Scale() != currentSettings.CursorSize)
                {
                    cursor.Scale(currentSettings.CursorSize);
                }

                if (cursor.Alpha() != currentSettings.CursorAlpha)
                {
                    cursor.Alpha(currentSettings.CursorAlpha);
                }

                if (cursor.Direction() != currentSettings.CursorDir)
                {
                    cursor.Direction(currentSettings.CursorDir);
                }
            }
        }

        public bool HasCursor() { return (cursor != null); }

        /// <summary>
        /// Null when there is no cursor sprite.
        /// </summary>
        public string[] GetCursorNames() { return cursor?.cursorNames; }

        /// <summary>
        /// Cursor Type.
        /// </summary>
        public void SetCursorType(sbyte cursorType)
        {
            // The stored value changes even without a sprite; UpdateMouseVisibility returns early
            // in that case.
            currentSettings.CursorType = cursorType;
            if (HasCursor()) { cursor.CursorType(cursorType); }
            UpdateMouseVisibility();
        }

        public void SetCursorSize(sbyte size)
        {
            currentSettings.CursorSize = size;
            if (HasCursor()) { cursor.Scale(size); }
        }

        /// <summary>
        /// Cursor Alpha.
        /// </summary>
        public void SetCursorAlpha(float alpha)
        {
            currentSettings.CursorAlpha = alpha;
            if (HasCursor()) { cursor.Alpha(alpha); }
        }

        public void SetCursorDir(sbyte direction)
        {
            currentSettings.CursorDir = direction;
            if (HasCursor()) { cursor.Direction(direction); }
        }

        /// <summary>
        /// Cursor Show Type.
        /// </summary>
        public void SetCursorShowType(sbyte showType)
        {
            currentSettings.CursorShowType = showType;
            UpdateMouseVisibility();
        }

        /// <summary>
        /// True when every controller that exists reports loaded, and also true when neither
        /// exists. Both Load calls run even if the first fails, since they are separate statements.
        /// </summary>
        public bool AreAllCursorsReady()
        {
            bool ready = true;
            if (cursor != null && !cursor.Load()) { ready = false; }
            if (touch != null && !touch.Load()) { ready = false; }
            return ready;
        }

        /// <summary>
        /// Unloads whichever of the sprite and touch controller exist; a later AreAllCursorsReady
        /// calls Load on them again.
        /// </summary>
        public void ResetCursorState()
        {
            cursor?.Unload();
            touch?.Unload();
        }

        /// <summary>
        /// Returns true only when this poll found a change and stored it in previousState. It
        /// returns false early when controllers are disabled (possibly running the reconnect
        /// check), or when gated and either off-centre or disconnected.
        /// </summary>
        public bool PollGamePad()
        {
            // While controllers are disabled, this block retries if the neutral timeout set
            // reconnectPending. Example: disabled at t=10 s, the first pass sets the deadline to
            // 70 and the next check to 11, then the pad is sampled at 11, 12 and so on until t
            // reaches 70.
            if (!currentSettings.ControllersEnabled)
            {
                if (reconnectPending)
                {
                    if (!reconnectDeadline.HasValue)
                    {
                        reconnectDeadline = game.ElapsedSeconds + 60d;
                    }

                    if (game.ElapsedSeconds < reconnectDeadline.Value)
                    {
                        if (!nextReconnectCheck.HasValue)
                        {
                            nextReconnectCheck = game.ElapsedSeconds + 1d;
                        }

                        if (game.ElapsedSeconds >= nextReconnectCheck.Value)
                        {
                            GamePadState padState = GamePad.GetState(PlayerIndex.One);
                            if (padState.IsConnected)
                            {
                                GamePadThumbSticks sticks = padState.ThumbSticks;
                                // A reconnect is accepted only with both sticks neutral; the gate
                                // is re-armed, so the next enabled poll still checks neutrality
                                // before any input counts.
                                if (AreSticksNeutral(ref sticks))
                                {
                                    Log.Info("GamePad seems to be ok now.");
                                    waitForNeutral = true;
                                    neutralDeadline = null;
                                    reconnectPending = false;
                                    nextReconnectCheck = null;
                                    reconnectDeadline = null;
                                    currentSettings.ControllersEnabled = true;
                                }
                                else
                                {
                                    nextReconnectCheck = game.ElapsedSeconds + 1d;
                                }
                            }
                            else
                            {
                                nextReconnectCheck = game.ElapsedSeconds + 1d;
                            }
                        }
                    }
                    else
                    {
                        // After the deadline, reconnectPending is cleared and the pad stays
                        // disabled until settings enable it again.
                        Log.Info("Not checking for GamePad re-connection anymore.");
                        reconnectPending = false;
                    }
                }

                return false;
            }
            GamePadState state = GamePad.GetState(PlayerIndex.One);
            if (waitForNeutral) // Wait until sticks are at 0 before accepting input.
            {
                // A disconnected pad while gated returns false and leaves previousState untouched.
                if (state.IsConnected)
                {
                    // The one-second grace period starts at the first gated poll that sees the pad
                    // connected.
                    if (!neutralDeadline.HasValue)
                    {
                        neutralDeadline = System.DateTime.Now.AddSeconds(1);
                    }

                    GamePadThumbSticks thumbSticks = state.ThumbSticks;
                    if (AreSticksNeutral(ref thumbSticks))
                    {
                        neutralDeadline = null;
                        waitForNeutral = false;
                    }
                    else
                    {
                        // Sticks still off-centre past the deadline disable controllers and start
                        // the reconnect cycle above; waitForNeutral stays true, so re-enabling
                        // through settings still passes through the gate.
                        if (DateTime.Now > neutralDeadline.Value)
                        {
                            Log.Warn(string.Format("Sticks not zero [L: {0}] [R: {1}].", state.ThumbSticks.Left, state.ThumbSticks.Right));
                            neutralDeadline = null;
                            waitForNeutral = true;
                            reconnectPending = true;
                            nextReconnectCheck = null;
                            reconnectDeadline = null;
                            currentSettings.ControllersEnabled = false;
                        }

                        return false;
                    }
                }
                else
                { return false; }
            }

            bool changed = false;
            // A connection change is handled alone: stick and button differences in the same poll
            // are not reported, and previousState takes the new state, so a button held at connect
            // never produces Pressed, though its later release still produces Released.
            if (state.IsConnected != previousState.IsConnected)
            {
                if (state.IsConnected) { eventHandler?.Invoke(new CursorEvent(CursorEventKind.ControllerConnected)); } else { eventHandler?.Invoke(new CursorEvent(CursorEventKind.ControllerDisconnected)); }
                // On disconnect the gate is re-armed, so the pad must read neutral again once it
                // returns.
                if (!state.IsConnected)
                {
                    neutralDeadline = null; waitForNeutral = true;
                    // A button still held is released, so its repeat timer stops.
                    for (int i = 0; i < ButtonCount; i++) { if (buttonStates[i].NextRepeat != null) { SetButton((GamePadButton)i, false); } }
                }
                changed = true;
            }
            else if (state.IsConnected)
            {
                // With sticks disabled, axis changes are neither reported nor counted as a change,
                // so previousState can keep old stick values until a button or d-pad change
                // replaces it.
                if (currentSettings.SticksEnabled)
                {
                    // Each axis is reported only if it moved, so a diagonal move yields two
                    // events; each moving stick lowers the mode counter by 5.
                    if (state.ThumbSticks.Left != previousState.ThumbSticks.Left)
                    {
                        if (state.ThumbSticks.Left.X != previousState.ThumbSticks.Left.X) { eventHandler?.Invoke(new CursorEvent(CursorEventKind.LeftStickX, state.ThumbSticks.Left.X)); }
                        if (state.ThumbSticks.Left.Y != previousState.ThumbSticks.Left.Y) { eventHandler?.Invoke(new CursorEvent(CursorEventKind.LeftStickY, state.ThumbSticks.Left.Y)); }
                        changed = true;
                        ActivateCursor(false);
                    }
                    if (state.ThumbSticks.Right != previousState.ThumbSticks.Right)
                    {
                        if (state.ThumbSticks.Right.X != previousState.ThumbSticks.Right.X) { eventHandler?.Invoke(new CursorEvent(CursorEventKind.RightStickX, state.ThumbSticks.Right.X)); }
                        if (state.ThumbSticks.Right.Y != previousState.ThumbSticks.Right.Y) { eventHandler?.Invoke(new CursorEvent(CursorEventKind.RightStickY, state.ThumbSticks.Right.Y)); }
                        changed = true;
                        ActivateCursor(false);
                    }
                }
                // All buttons are compared at once, then each difference emits an edge. A, B, X,
                // Y, shoulders and triggers go through SetButton for repeat handling; stick
                // clicks, Back and Start go straight to the handler and never repeat.
                if (state.Buttons != previousState.Buttons)
                {
                    if (state.Buttons.A != previousState.Buttons.A) { SetButton(GamePadButton.AButton, state.Buttons.A); }
                    if (state.Buttons.B != previousState.Buttons.B) { SetButton(GamePadButton.BButton, state.Buttons.B); }
                    if (state.Buttons.X != previousState.Buttons.X) { SetButton(GamePadButton.XButton, state.Buttons.X); }
                    if (state.Buttons.Y != previousState.Buttons.Y) { SetButton(GamePadButton.YButton, state.Buttons.Y); }
                    if (state.Buttons.LeftShoulder != previousState.Buttons.LeftShoulder) { SetButton(GamePadButton.LeftShoulderButton, state.Buttons.LeftShoulder); }
                    if (state.Buttons.RightShoulder != previousState.Buttons.RightShoulder) { SetButton(GamePadButton.RightShoulderButton, state.Buttons.RightShoulder); }
                    // Triggers are read as digital buttons through IsButtonDown and feed slots 5
                    // and 7.
                    if (state.IsButtonDown(Buttons.LeftTrigger) != previousState.IsButtonDown(Buttons.LeftTrigger)) { SetButton(GamePadButton.LeftThumbstickLeft, state.IsButtonDown(Buttons.LeftTrigger)); }
                    if (state.IsButtonDown(Buttons.RightTrigger) != previousState.IsButtonDown(Buttons.RightTrigger)) { SetButton(GamePadButton.LeftThumbstickRight, state.IsButtonDown(Buttons.RightTrigger)); }
                    if (currentSettings.SticksEnabled)
                    {
                        if (state.Buttons.LeftStick != previousState.Buttons.LeftStick) { eventHandler?.Invoke(new CursorEvent(CursorEventKind.LeftStickClick, state.Buttons.LeftStick)); }
                        if (state.Buttons.RightStick != previousState.Buttons.RightStick) { eventHandler?.Invoke(new CursorEvent(CursorEventKind.RightStickClick, state.Buttons.RightStick)); }
                    }
                    if (state.Buttons.Back != previousState.Buttons.Back) { eventHandler?.Invoke(new CursorEvent(CursorEventKind.BackPressed, state.Buttons.Back)); }
                    if (state.Buttons.Start != previousState.Buttons.Start) { eventHandler?.Invoke(new CursorEvent(CursorEventKind.StartPressed, state.Buttons.Start)); }
                    changed = true;
                }
                // A d-pad change switches to pad mode at once, unlike stick motion, which lowers
                // the counter step by step.
                if (state.DPad != previousState.DPad)
                {
                    if (state.DPad.Left != previousState.DPad.Left) { SetButton(GamePadButton.DPadLeft, state.DPad.Left); }
                    if (state.DPad.Right != previousState.DPad.Right) { SetButton(GamePadButton.DPadRight, state.DPad.Right); }
                    if (state.DPad.Up != previousState.DPad.Up) { SetButton(GamePadButton.DPadUp, state.DPad.Up); }
                    if (state.DPad.Down != previousState.DPad.Down) { SetButton(GamePadButton.DPadDown, state.DPad.Down); }
                    ActivateCursor(true);
                    changed = true;
                }
            }
            if (changed) { previousState = state; }
            // Repeats are checked on every poll, changed or not, so repeat timing is only as fine
            // as the polling rate.
            if (anyButtonHeld)
            {
                for (int i = 0; i < ButtonCount; i++)
                {
                    CheckRepeat((GamePadButton)i);
                }
            }
            return changed;
        }

        /// <summary>
        /// All four axes must be strictly below 0.01 in magnitude: 0.009 counts as neutral, 0.01
        /// does not.
        /// </summary>
        private bool AreSticksNeutral([In] ref GamePadThumbSticks thumbSticks)
        {
            if (Math.Abs(thumbSticks.Left.X) < 0.01 && Math.Abs(thumbSticks.Left.Y) < 0.01 &&
                Math.Abs(thumbSticks.Right.X) < 0.01 && Math.Abs(thumbSticks.Right.Y) < 0.01)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only when input is enabled, the reconnect cycle is idle and the neutral gate is
        /// open.
        /// </summary>
        public bool CanUseSticks()
        {
            if (!currentSettings.ControllersEnabled) { return false; }
            if (!currentSettings.SticksEnabled) { return false; }
            if (reconnectPending) { return false; }
            if (waitForNeutral) { return false; }
            return true;
        }

        /// <summary>
        /// Places the sprite at pos and counts one step toward mouse mode; does nothing without a
        /// sprite or with CursorType 0.
        /// </summary>
        public void MoveCursor([In] ref Vector2 pos)
        {
            if (cursor == null) { return; }
            if (currentSettings.CursorType == 0) { return; }
            cursor.SetPosition(ref pos);
            TrackMouseMovement();
        }

        public void WakeCursor()
        {
            ActivateCursor(true);
        }

        /// <summary>
        /// Counts MoveCursor calls while in pad mode, only when CursorShowType is 0. Entering pad
        /// mode leaves the counter at 0, so 100 calls without pad activity return to mouse mode,
        /// and the counter restarts at 20 as in the constructor.
        /// </summary>
        private void TrackMouseMovement()
        {
            if (mouseMode) { return; }
            if (currentSettings.CursorShowType != 0) { return; }
            mouseMoveCount += 1;
            if (mouseMoveCount >= 100)
            {
                mouseMode = true;
                mouseMoveCount = 20;
                UpdateMouseVisibility();
            }
        }

        /// <summary>
        /// Moves toward pad mode: each call lowers the counter by 5, and at 0, or at once when
        /// immediately is set, it clamps to 0 and leaves mouse mode. Nothing happens when the
        /// counter is already 0 or CursorShowType is not 0, so MoveCursor and pad activity pull the
        /// same counter in opposite directions.
        /// </summary>
        private void ActivateCursor(bool immediately = false)
        {
            if (cursor == null) { return; }
            if (currentSettings.CursorType == 0) { return; }
            if (mouseMoveCount > 0 && currentSettings.CursorShowType == 0)
            {
                mouseMoveCount -= 5;
                if (immediately || mouseMoveCount <= 0)
                {
                    mouseMoveCount = 0;
                    if (mouseMode)
                    {
                        mouseMode = false;
                        UpdateMouseVisibility();
                    }
                }
            }
        }

        /// <summary>
        /// Checked in order: a disabled cursor hides the pointer, CursorType 0 shows it,
        /// CursorShowType 1 hides it, and otherwise mouseMode decides. For an enabled cursor with
        /// CursorShowType 0 or 1, UpdateCursor draws the sprite in exactly the cases where the
        /// pointer is hidden.
        /// </summary>
        private void UpdateMouseVisibility()
        {
            if (cursor == null) { return; }
            if (!cursorEnabled)
            {
                game.IsMouseVisible = false;
                return;
            }
            if (currentSettings.CursorType == 0) { game.IsMouseVisible = true; return; }
            if (currentSettings.CursorShowType == 1) { game.IsMouseVisible = false; return; }
            if (mouseMode) { game.IsMouseVisible = true; return; }
            game.IsMouseVisible = false;
        }

        /// <summary>
        /// Null asks for the current flag; a value sets it, refreshes pointer visibility and
        /// returns true. Without a sprite the answer is null.
        /// </summary>
        private bool? CursorVisible(bool? enabled)
        {
            if (cursor == null) { return null; }
            if (enabled == null) { return cursorEnabled; }
            cursorEnabled = (bool)enabled;
            UpdateMouseVisibility();
            return true;
        }

        /// <summary>
        /// Draws the sprite only when it is enabled, has a nonzero type, and the system pointer is
        /// not the one showing.
        /// </summary>
        public void UpdateCursor()
        {
            if (cursor == null) { return; }
            if (!cursorEnabled) { return; }
            if (currentSettings.CursorType == 0) { return; }
            if (mouseMode && currentSettings.CursorShowType == 0) { return; }
            cursor.Draw();
        }

        public void SetArea([In] ref Engine.Dimension area)
        {
            if (touch == null) { return; }
            touch.SetArea(ref area);
        }

        /// <summary>
        /// A press restarts the slot's timer and reports Pressed; a release clears it, reports
        /// Released and rescans all slots, because anyButtonHeld must stay true while any other
        /// button is still down.
        /// </summary>
        private void SetButton(GamePadButton button, bool pressed)
        {
            ButtonRepeatState repeatState = buttonStates[(int)button];
            if (repeatState == null) { Log.Warn(string.Format("Not setup for {0}.", button)); return; }
            if (pressed)
            {
                repeatState.HasRepeated = false;
                // Example: pressed at t=0, the first Repeated comes at t≥0.5 s, then one every
                // RepeatInterval / ButtonRepeatSpeed seconds.
                repeatState.NextRepeat = DateTime.Now.AddSeconds(0.5);
                eventHandler?.Invoke(new CursorEvent(repeatState.Button, PressState.Pressed));
                anyButtonHeld = true;
            }
            else
            {
                repeatState.HasRepeated = false;
                repeatState.NextRepeat = null;
                eventHandler?.Invoke(new CursorEvent(repeatState.Button, PressState.Released));
                anyButtonHeld = false;
                for (int i = 0; i < ButtonCount; i++)
                {
                    if (buttonStates[i].NextRepeat != null)
                    {
                        anyButtonHeld = true;
                        break;
                    }
                }
            }
        }

        private void SetButton(GamePadButton button, ButtonState buttonState)
        {
            SetButton(button, (buttonState == ButtonState.Pressed));
        }

        /// <summary>
        /// Fires at most one Repeated per call even if several intervals have passed since the last
        /// poll, then schedules the next one from the current time.
        /// </summary>
        private void CheckRepeat(GamePadButton button)
        {
            ButtonRepeatState repeatState = buttonStates[(int)button];
            if (repeatState.NextRepeat == null) { return; }
            if (DateTime.Now < repeatState.NextRepeat) { return; }
            repeatState.HasRepeated = true;
            eventHandler?.Invoke(new CursorEvent(repeatState.Button, PressState.Repeated));
            // A non-positive speed would give an infinite or negative interval, so it is logged
            // and reset to 1 in the stored settings.
            if (currentSettings.ButtonRepeatSpeed <= 0f)
            {
                Log.InvalidValue(null);
                currentSettings.ButtonRepeatSpeed = 1f;
            }
            // Example: speed 1 gives 0.1 s between repeats, 0.5 gives 0.2 s, and 1.5 about 0.067
            // s.
            repeatState.NextRepeat = DateTime.Now.AddSeconds(RepeatInterval / currentSettings.ButtonRepeatSpeed);
        }

        /// <summary>
        /// Moves the game's mouse position by the left stick scaled by StickSensitivity and returns
        /// whether it moved. It reads previousState, so a stick held still off-centre keeps moving
        /// the pointer on every call. Stick Y is negated because it grows upward while screen Y
        /// grows downward. Example: stick (0.5, 0.25) at sensitivity 4 moves by (+2, −1).
        /// </summary>
        public bool ApplyStickMovement()
        {
            if (!currentSettings.ControllersEnabled) { return false; }
            if (!currentSettings.SticksEnabled) { return false; }
            if (game == null || game.MouseInput == null) { return false; }
            // Only exactly zero on both axes skips the move; the 0.01 neutral threshold is not
            // applied here.
            if (previousState.ThumbSticks.Left.X == 0)
            {
                if (previousState.ThumbSticks.Left.Y == 0)
                {
                    return false;
                }
            }

            Vector2 position = game.MouseInput.GetPosition();
            position.X += previousState.ThumbSticks.Left.X * currentSettings.StickSensitivity;
            position.Y += (-previousState.ThumbSticks.Left.Y) * currentSettings.StickSensitivity;

            game.MouseInput.SetPosition(ref position);
            return true;
        }

        /// <summary>
        /// A value type, so every assignment copies it; currentSettings is the copy that drives
        /// behaviour.
        /// </summary>
        public struct Settings
        {
            public float Version;
            public bool ControllersEnabled;
            public bool SticksEnabled;
            public float StickSensitivity;
            public float ButtonRepeatSpeed;
            public sbyte CursorType;
            public sbyte CursorShowType;
            public sbyte CursorSize;
            public float CursorAlpha;
            public sbyte CursorDir;

            /// <summary>
            /// With setDefault false every field is zero, including Version, so
            /// SetDefaultSettingsIfNotOk would replace the values with defaults.
            /// </summary>
            public Settings(bool setDefault = true)
            {
                Version = 0;
                ControllersEnabled = false;
                SticksEnabled = false;
                StickSensitivity = 0f;
                ButtonRepeatSpeed = 0f;
                CursorType = 0;
                CursorSize = 0;
                CursorAlpha = 0f;
                CursorShowType = 0;
                CursorDir = 0;

                if (setDefault) { SetDefaultSettings(); }
            }

            /// <summary>
            /// Overwrites every field and stamps the current version; the cursor size depends on
            /// the platform.
            /// </summary>
            public void SetDefaultSettings()
            {
                Version = SettingsCurrentVersion;
                ControllersEnabled = true;
                SticksEnabled = true;
                StickSensitivity = DefaultStickSensitivity;
                ButtonRepeatSpeed = DefaultRepeatSpeed;
                CursorType = 1;
                if (Platform2.IsWindowsRuntime())
                {
                    CursorSize = 2;
                }
                else
                {
                    CursorSize = 1;
                }
                CursorAlpha = 0.7f;
                CursorShowType = 0;
                CursorDir = 0;
            }

            /// <summary>
            /// Checks version, then sensitivity, then repeat speed, then the cursor fields; any
            /// failure replaces the whole struct with defaults instead of fixing one field. Returns
            /// true when it reset and false when the values were kept. As a struct method, it
            /// changes only the copy it is called on.
            /// </summary>
            public bool SetDefaultSettingsIfNotOk()
            {
                bool isOk = true;
                if (Version != SettingsCurrentVersion) { isOk = false; }
                else
                {
                    if (StickSensitivity < MinStickSensitivity || StickSensitivity > MaxStickSensitivity) { isOk = false; }
                    else if (ButtonRepeatSpeed < MinRepeatSpeed || ButtonRepeatSpeed > MaxRepeatSpeed) { isOk = false; }
                    else
                    {
                        // Allowed ranges, all inclusive: CursorType 0..5, CursorSize 0..8,
                        // CursorShowType and CursorDir 0..1, CursorAlpha 0.1..1.
                        if (CursorType < 0 || CursorType > 5 ||
                            CursorSize < 0 || CursorSize > 8 ||
                            CursorShowType < 0 || CursorShowType > 1 ||
                            CursorDir < 0 || CursorDir > 1 ||
                            CursorAlpha < MinCursorAlpha || CursorAlpha > MaxCursorAlpha)
                        { isOk = false; }
                    }
                }

                if (isOk) { return false; }

                Log.Warn("Settings were not ok.");
                SetDefaultSettings();
                return true;
            }
        }
    }
}

/*
 * Runs the game-over screen. Enter writes the score and time line, refreshes the music and text
 * option labels through HandleMenuItem with step -1, resets the fade and drag state, and checks
 * whether the last recorded score beats the best entry of some high-score range. Update uses
 * submitState as a small state machine for the submit prompt and its overlay fade. Outside that
 * prompt, Update fades every menu item in while isDragging and out otherwise. StartDrag and
 * ShowNextScreen are called from input handling, and HandleMenuItem dispatches on the item that
 * the change record names. Restart, the restart paths and OnRestartDialogClosed reset submitState.
 */
using Tutorials;
using Common;
using App.Pictures;
using App.Options;
using Engine;
using Microsoft.Xna.Framework;
using System;
namespace App.Menus
{
    /// <summary>
    ///     Game over screen.
    /// </summary>
    public class GameOverScreen : bY
    {
        /// <summary>
        /// Session used for options, scores, music and game events; every handler reaches state
        /// through it.
        /// </summary>
        private GameSession game;
        /// <summary>
        /// Set by StartDrag; Update clears it once aqx.QK reaches dragStartTime + 5.0.
        /// </summary>
        private bool isDragging;
        private double dragStartTime;
        /// <summary>
        /// Opacity in 0..1 that is pushed to every menu item through item.e; Update clamps it after
        /// each step.
        /// </summary>
        private float fade;
        /// <summary>
        /// Set in Enter together with highScoreRange, which names the first range the last score
        /// beats.
        /// </summary>
        private bool isNewHighScore;
        private HighScoreTable.Range highScoreRange;
        /// <summary>
        /// 0 lets Update offer the submit prompt, 1 to 4 are the overlay fade stages, and 10 means
        /// the prompt is finished; the restart handlers set it back to 0.
        /// </summary>
        private int submitState;
        /// <summary>
        /// Overlay value handed to Yd.C; values above 0.75 are passed as 0.75.
        /// </summary>
        private float submitFade;
        /// <summary>
        /// Desktop pointer position at the last reset; StartDrag ignores a pointer that has moved
        /// less than 10 units from it.
        /// </summary>
        private Vector2 pointerStart;
        /// <summary>
        /// Stays null until Restart(true) or the aRb item stamps it with aqx.QK.
        /// </summary>
        public double? pendingRestartTime;
        private const double DragTimeout = 5.0;
        private const float FadeSpeed = 2f;
        private const float SubmitFadeSpeed = 0.25f;
        /// <summary>
        /// Does nothing; this screen reacts to no view message.
        /// </summary>
        public override void OnViewChanged(Message pass)
        {
        }
        /// <summary>
        ///     The constructor.
        /// </summary>
        /// <param name="game">    The game object. </param>
        /// <param name="context"> The context object. </param>
        public GameOverScreen(GameSession game, Context context) : base(context)
        {
            this.game = game;
            // Starts at All; Enter sets it to a narrower range only if a new high score is found
            // there.
            highScoreRange = HighScoreTable.Range.All;
        }
        ///<summary>
        /// 	<para>Overridable function called when the scene is made the current scene.</para>
        ///</summary>
        ///<param name="tag"> User data. </param>
        public override void Enter(object tag)
        {
            // With sound off, the music item (aqz, toggled in HandleMenuItem) is closed before its
            // label is refreshed below.
            if (!game.f().SoundOn)
            {
                aqz.CloseItem();
            }
            // Builds "title: score   title: time", with the time formatted from deciseconds; the
            // ?. means a missing localized title adds nothing.
            aRa.A(Tutorials.Localizer.D("Scores_ScoreTitle")?.A() + ": " + game.B(false).GetCurrentGameOptions().GameScore + "   " + Tutorials.Localizer.D("Scores_TimeTitle")?.A() + ": " + game.l().FormatTime(game.B(false).GetCurrentGameOptions().GameTimeDeciSecs, true));
            aRc.aF();
            // Step -1 only rewrites the labels, because HandleMenuItem toggles an option only when
            // step >= 0.
            HandleMenuItem(new MenuItem.ChangeRecord{
                    Bed = aqz
                }, -1, -1);
            HandleMenuItem(new MenuItem.ChangeRecord{
                    Bed = aRA
                }, -1, -1);
            isDragging = false;
            // Stamping the start time here means a drag left over from earlier cannot time out at
            // once.
            dragStartTime = aqx.QK;
            fade = 0f;
            aqx.j();
            // The pointer origin is kept only on desktop, because StartDrag checks movement only
            // there.
            if (Platform2.IsDesktopOrUnset())
            {
                pointerStart = aqx.QB.c();
            }
            // Pushes the reset fade of 0 to all items so they start hidden.
            for (MenuItem item = aqZ; item != null; item = item.GetNext())
            {
                item.e(fade);
            }
            // Zero scores never count as high scores and leave isNewHighScore unchanged.
            if (game.B(false).GetCurrentGameOptions().GameScore > 0)
            {
                HighScoreTable.ScoreEntry last = game.N().a(true);
                if (last != null)
                {
                    // The last entry counts only if its score equals the current game's score; a
                    // mismatch is logged and the search is skipped.
                    if (FieldRefExtensions.A(last) == game.B(false).GetCurrentGameOptions().GameScore)
                    {
                        isNewHighScore = false;
                        highScoreRange = HighScoreTable.Range.All;
                        // Example: range 0 holds a best entry for which game.N().A(best, last,
                        // true) is true, so it is skipped; range 1 has a best of 500 and last is
                        // 800, so range 1 is chosen; later ranges cannot replace it because
                        // isNewHighScore is already true.
                        for (int range = 0; range < game.N().A().RangeCount; range++)
                        {
                            HighScoreTable.ScoreEntry best = game.N().a((HighScoreTable.Range)range);
                            if ((best != null) && (game.N().A(best, last, true)))
                            {
                                Log.e("Last game score returned.");
                                continue;
                            }
                            // A range with no best entry at all also counts as a new high score.
                            if ((!isNewHighScore) && ((((best == null)) || ((FieldRefExtensions.A(last) > FieldRefExtensions.A(best))))))
                            {
                                isNewHighScore = true;
                                highScoreRange = (HighScoreTable.Range)range;
                            }
                        }
                        return;
                    }
                    else
                    {
                        Log.c(null);
                    }
                }
            }
        }
        public override void Update()
        {
            // Nothing runs until the music item exists.
            if (aqz == null)
            {
                return;
            }
            // The prompt is offered once per game: submitState moves to 1 below even when no
            // dialog is shown, so this block cannot run again until a restart path resets it to 0.
            if (((isNewHighScore)) && ((submitState == 0) && (((game.q().D()) && (!Yd.af())))))
            {
                HighScoreTable.ScoreEntry last = game.N().a(true);
                if (last != null)
                {
                    if (FieldRefExtensions.A(last) == game.B(false).GetCurrentGameOptions().GameScore)
                    {
                        // The message is filled with the range label, the score and game.K().BM().
                        string text = Tutorials.Localizer.A("GameOver_NewHighScoreSubmit", HighScoreTable.RangeLabels[(int)highScoreRange], FieldRefExtensions.A(last).ToString(), game.K().BM());
                        if (StringUtil.a(text))
                        {
                            aqx.J();
                            Yd.ai();
                            Yd.B(null, text, new WindowInput.DialogCallback(OnRestartDialogClosed));
                            Yd.L().E();
                            submitFade = 0f;
                        }
                        submitState = 1;
                    }
                    else
                    {
                        Log.c(null);
                    }
                }
            }
            // While Yd.af() is true, only the overlay animation runs and the drag and fade logic
            // below is skipped.
            if (Yd.af())
            {
                if (((submitState >= 1)) && ((submitState < 10)))
                {
                    float maxFade = 0.75f;
                    if ((submitState == 1) || (submitState == 2))
                    {
                        // Stages 1 and 2 raise submitFade by 0.25 per aqx.QL. Example: with QL =
                        // 0.1 per frame it gains 0.025, reaches 0.75 (stage 2) after 30 frames and
                        // 2.0 (stage 3) after 80 frames. Yd.C still receives at most 0.75.
                        submitFade += SubmitFadeSpeed * aqx.QL;
                        if (submitFade >= maxFade)
                        {
                            submitState = 2;
                        }
                        if (submitFade >= 2f)
                        {
                            submitState = 3;
                        }
                    }
                    else
                    {
                        if (submitState == 3)
                        {
                            // Stage 3 snaps the value back to the cap, so the fade-out in stage 4
                            // starts from 0.75 and not from 2.0.
                            submitFade = maxFade;
                            submitState = 4;
                        }
                        else
                        {
                            if (submitState == 4)
                            {
                                // Stage 4 lowers the value by 1 per QL. At 0 it moves to stage 10,
                                // calls Yd.ak() and re-enables the drag lock unless a drag is
                                // running.
                                submitFade -= 1f * aqx.QL;
                                if (submitFade <= 0f)
                                {
                                    submitState = 10;
                                    Yd.ak();
                                    if (!isDragging)
                                    {
                                        aqx.j();
                                        Window window = aqy;
                                        if (window == null)
                                        {
                                            return;
                                        }
                                        window.EnableDragLock();
                                    }
                                    return;
                                }
                            }
                        }
                    }
                    if (submitFade >= maxFade)
                    {
                        //	animating
                        Yd.C(maxFade);
                        return;
                    }
                    //	animating
                    Yd.C(submitFade);
                }
                return;
            }
            // Ends a drag 5.0 units of aqx.QK after it started, resets the desktop pointer origin
            // and restores the drag lock.
            if (((isDragging)) && (aqx.QK >= dragStartTime + 5.0))
            {
                isDragging = false;
                aqx.j();
                if (Platform2.IsDesktopOrUnset())
                {
                    pointerStart = aqx.QB.c();
                }
                if (aqy != null)
                {
                    aqy.EnableDragLock();
                }
            }
            bool changed = false;
            // Fades in at 2 per QL. The drag lock is released once the fade reaches half, so a
            // drag takes effect only after the items are half visible.
            if ((isDragging) && (fade < 1f))
            {
                fade += aqx.QL * 2f;
                if (fade > 1f)
                {
                    fade = 1f;
                }
                if (fade >= 0.5f)
                {
                    if (aqy != null)
                    {
                        aqy.DisableDragLock();
                    }
                }
                changed = true;
            }
            if ((!isDragging) && (fade > 0f))
            {
                fade -= aqx.QL * 2f;
                if (fade < 0f)
                {
                    fade = 0f;
                }
                changed = true;
            }
            // Items are updated only on frames where the fade moved.
            if (changed)
            {
                for (MenuItem item = aqZ; item != null; item = item.GetNext())
                {
                    item.e(fade);
                }
            }
        }
        public override bool HandleButtonPress(MenuItem button, MenuItem.ChangeRecord change)
        {
            // Step 0 makes HandleMenuItem toggle or cycle the option, not just relabel it.
            return HandleMenuItem(change, 0, 0);
        }
        public void OnRestartDialogClosed(WindowInput.DialogChoice choice)
        {
            // Any close of the dialog ends the prompt; only the BHE choice goes on to run the aRB
            // item.
            submitState = 10;
            if (choice != WindowInput.DialogChoice.BHE)
            {
                return;
            }
            HandleMenuItem(new MenuItem.ChangeRecord{
                    Bed = aRB
                }, -1, -1);
        }
        /// <summary>
        /// Example: with the pointer origin at (100,100) and the pointer at (106,108), the distance
        /// is 10, which is not below 10, so the drag starts.
        /// </summary>
        public void StartDrag()
        {
            if (Yd.af())
            {
                return;
            }
            if (Platform2.IsDesktopOrUnset())
            {
                Vector2 pointer = aqx.QB.c();
                float dx = pointerStart.X - pointer.X;
                float dy = pointerStart.Y - pointer.Y;
                float distance = (float)Math.Sqrt((double)(dx * dx + dy * dy));
                if (distance < 10f)
                {
                    return;
                }
            }
            isDragging = true;
            dragStartTime = aqx.QK;
            aqx.J();
        }
        public void ShowNextScreen()
        {
            if (Yd.af())
            {
                return;
            }
            if (aqZ == null)
            {
                return;
            }
            Dimension bounds = aqZ.x();
            // Acts only when game.I().Y is more than 5 above the top of the first item. Example:
            // with the top at 300, Y = 290 passes and Y = 296 does not. GameOverWhatToDo then
            // picks item aRc for 0, aRb for 1 and aRC for 2; any other value does nothing.
            if (game.I().Y < bounds.Y - 5f)
            {
                if (game.b(false).Misc.GameOverWhatToDo == 0)
                {
                    HandleMenuItem(new MenuItem.ChangeRecord{
                            Bed = aRc
                        }, -1, -1);
                    return;
                }
                if (game.b(false).Misc.GameOverWhatToDo == 1)
                {
                    HandleMenuItem(new MenuItem.ChangeRecord{
                            Bed = aRb
                        }, -1, -1);
                    return;
                }
                if (game.b(false).Misc.GameOverWhatToDo == 2)
                {
                    HandleMenuItem(new MenuItem.ChangeRecord{
                            Bed = aRC
                        }, -1, -1);
                }
            }
        }
        public bool HandleMenuItem(MenuItem.ChangeRecord change, int step, int index)
        {
            // Runs on every call, including pure label refreshes.
            aqx.J();
            if (change.Bed == aqz)
            {
                if (step >= 0)
                {
                    // Toggles the music setting and then starts or stops the game music to match
                    // it.
                    game.b(false).Sounds.GameMusicOn = !game.b(false).Sounds.GameMusicOn;
                    if (!game.b(false).Sounds.GameMusicOn)
                    {
                        game.s().StopGameMusic(false);
                    }
                    else
                    {
                        game.s().PlayGameMusic();
                    }
                }
                aqz.A(Tutorials.Localizer.D("GameOver_Music")?.A() + ": " + Tutorials.Localizer.a("Common_OffOnList", game.b(false).Sounds.GameMusicOn ? 1 : 0)?.A());
            }
            else
            {
                if (change.Bed == aRA)
                {
                    if (step >= 0)
                    {
                        // Cycles the text setting through 0, 1, 2 and back to 0.
                        game.b(false).Misc.GameOverShowText += 1;
                        if (game.b(false).Misc.GameOverShowText >= 3)
                        {
                            game.b(false).Misc.GameOverShowText = 0;
                        }
                    }
                    aRA.A(Tutorials.Localizer.D("GameOver_Text")?.A() + ": " + Tutorials.Localizer.a("GameOver_TextList", game.b(false).Misc.GameOverShowText)?.A());
                }
                else
                {
                    if (change.Bed == aRB)
                    {
                        // Each restart-type item resets submitState to 0 so the next game over can
                        // prompt again. They differ in the calls that follow.
                        submitState = 0;
                        game.L().A(GameMenu.GameEventKind.akk);
                        game.bvp(false).C().A(3);
                        game.A(false, false);
                        game.bvp(false).D().d();
                    }
                    else
                    {
                        if (change.Bed == aRb)
                        {
                            // Only this item stamps pendingRestartTime, and it raises a null
                            // event.
                            pendingRestartTime = new double?(aqx.QK);
                            submitState = 0;
                            game.L().A(null);
                        }
                        else
                        {
                            if (change.Bed == aRC)
                            {
                                submitState = 0;
                                game.L().A(GameMenu.GameEventKind.akk);
                                game.bvp(false).C().A(3);
                            }
                            else
                            {
                                if (change.Bed == aRc)
                                {
                                    submitState = 0;
                                    game.L().A(GameMenu.GameEventKind.akk);
                                }
                                else
                                {
                                    // Unknown items return false so the caller can handle them.
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }
        public void A(bool delayed) => Restart(delayed);
        /// <summary>
        /// delayed stamps pendingRestartTime; aqx.J() is skipped while aqx.QB is null.
        /// </summary>
        public void Restart(bool delayed)
        {
            if (delayed)
            {
                pendingRestartTime = new double?(aqx.QK);
            }
            submitState = 0;
            if (aqx.QB != null)
            {
                aqx.J();
            }
        }
    }
}

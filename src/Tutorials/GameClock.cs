/*
 * Tracks elapsed play time for a GameSession as seconds from a start mark against the game.e().QK
 * reading, stores it as whole deciseconds in game.B(false).F().GameTimeDeciSecs and formats it
 * into one reused LocalizedText. Start counts from zero, Restart continues from the stored
 * deciseconds, Pause and Resume shift the start mark so paused spans are not counted, and Freeze
 * fixes an end mark. Refresh is the shared step that recomputes elapsed time, writes it back and
 * rebuilds the text. CheckPlayTime sets ScoreProblem when the stored time is below a threshold
 * tied to NumPlays.
 */
using Game = Tutorials.GameSession;
using System;

using Common;

namespace Tutorials
{
    public class GameClock
    {
        private Game game;

        private Boolean isActive;               // статус работы с реальными данными - отсчеты и все прочее - (=false) и интерфейсный с данными сохраненными
        private Boolean isPaused;               // статус паузы таймера, =true - стоит, пауза
        private Boolean isRestarting;           // статус перезапуска таймера
        /// <summary>
        /// Moved forward by each pause length in Resume, so QK minus startTime counts only unpaused
        /// time.
        /// </summary>
        private Double startTime;               // start time in secs
        private Double pauseStartTime;          // момент начала паузы в секундах
        private Boolean isFinished;             // закончился
        private Double endTime;                 // end time in secs
        private LocalizedText displayText;      // текущее значение таймера в виде строки
        /// <summary>
        /// Elapsed seconds at the last Refresh that went through; unforced refreshes skip small
        /// changes measured against it.
        /// </summary>
        private Double lastTime;                // предыдущее время

        private Double nextSlowUpdateTime;      // следующая отметка для обновления захода в медленную обработку

        // конструктор
        internal GameClock(Game owner)
        {
            game = owner;
            Log.B(game != null, "No game.");

            isActive = false;
            isPaused = false;
            isRestarting = false;
            startTime = 0;
            pauseStartTime = 0;
            isFinished = false;
            endTime = 0;
            displayText = new LocalizedText("0:00");
            lastTime = 0;

            nextSlowUpdateTime = 0;
        }

        // запуск
        public void Start()
        {
            // The stored time is zeroed before the start mark is taken, so a new game counts from
            // nothing.
            game.B(false).F().GameTimeDeciSecs = 0;

            startTime = game.e().QK;
            isPaused = false;
            displayText.ReplaceText("");

            isActive = true;
            isRestarting = true;
            isFinished = false;

            // While isRestarting is set, Refresh keeps moving the start mark to the current
            // reading, so elapsed time stays at zero until EndRestart.
            Refresh(false);
            game.g().ai();

            if (!game.Q().d())
                EndRestart();

            CheckPlayTime("RNG");
        }

        public Boolean CheckPlayTime(String tag)
        {
            // Each rule pairs a play count with a minimum stored time; for example NumPlays 10 and
            // GameTimeDeciSecs 5 fails the second rule (10 > 8, 5 < 10), so ScoreProblem is set
            // and false is returned.
            if (((game.K().FB.aKb.NumPlays > 4) && (game.B(false).F().GameTimeDeciSecs < 1)) ||
                ((game.K().FB.aKb.NumPlays > 8) && (game.B(false).F().GameTimeDeciSecs < 10)) ||
                ((game.K().FB.aKb.NumPlays > 30) && (game.B(false).F().GameTimeDeciSecs < 30)))
            {
                Log.D("GT> [" + tag + ", " + game.K().FB.aKb.NumPlays + ", " + game.B(false).F().GameTimeDeciSecs);
                game.K().FB.aKb.ScoreProblem = true;
                return false;
            }
            return true;
        }

        public Boolean IsRestarting()
        {
            return isRestarting;
        }

        // перезапуск
        public void EndRestart()
        {
            isRestarting = false;
            Refresh(false);
        }

        // запускаем таймер из сохраненного состояния
        public void Restart()
        {
            displayText.ReplaceText("");

            isActive = true;
            isRestarting = false;
            isPaused = false;
            isFinished = false;

            // Puts the start mark back by the stored time; with 455 deciseconds stored and QK at
            // 1000, startTime is 954.5 and elapsed resumes at 45.5.
            startTime = game.e().QK - game.B(false).F().GameTimeDeciSecs / 10.0;
            Refresh(true);
            game.g().ai();

            CheckPlayTime("GBC");
        }

        // прерывание таймера
        public void Pause(Boolean notify = true)
        {
            // Refreshes before the guards, so the stored time is brought up to date even when the
            // call then returns without pausing.
            Refresh(true);

            if (isFinished)
                return;

            if (!isActive)
                return;

            if (isPaused)
                return;

            pauseStartTime = game.e().QK;

            isPaused = true;
            Refresh(false);

            if (notify)
                game.g().aI();

            CheckPlayTime("PG");
        }

        // resume
        public void Resume()
        {
            if (isFinished)
                return;

            if (!isActive)
                return;

            if (!isPaused)
                return;

            // A negative span means the reading went backwards; it is treated as no pause and
            // flagged.
            Double pausedTime = game.e().QK - pauseStartTime;
            if (pausedTime < 0.0)
            {
                pausedTime = 0.0;
                game.K().FB.aKb.ScoreProblem = true;
            }

            // For example a start of 100, a pause at 130 and a resume at 150 give a start of 120,
            // so elapsed reads 30 again at 150.
            startTime += pausedTime;

            isPaused = false;
            Refresh(false);
            game.g().ai();

            CheckPlayTime("RG");
        }

        public Boolean IsPaused()
        {
            return isPaused;
        }

        // конец игры
        public void Freeze()
        {
            if (isFinished)
            {
                Log.e("Already called");
                return;
            }

            // After this Refresh measures against endTime, so the displayed and stored time stop
            // growing.
            endTime = game.e().QK;
            isFinished = true;
            Refresh(true);
        }

        // этот сеанс больше не показываем
        public void Disable()
        {
            // Refresh returns at once while inactive, so the text and the stored time keep their
            // last values.
            isActive = false;
        }

        public LocalizedText GetDisplayText()
        {
            // Inactive or paused clocks return the last built text without recomputing.
            if (!isActive)
                return displayText;

            if (isPaused)
                return displayText;

            Refresh(false);
            return displayText;
        }

        public void UpdateThrottled()
        {
            if (game.e().QK < nextSlowUpdateTime)
                return;

            Refresh(false);
            // Refreshes at most once per 1.0 of QK units, however often this is called.
            nextSlowUpdateTime = game.e().QK + 1.0;
        }

        // обработка полнотика
        public void Refresh(Boolean force)
        {
            if (!isActive)
                return;

            // While restarting, the start follows the current time, so elapsed stays at zero until
            // EndRestart clears the flag.
            if (isRestarting)
                startTime = game.e().QK;

            Double elapsed;
            if (isFinished)
                elapsed = endTime - startTime;
            else
                elapsed = game.e().QK - startTime;

            // Unless forced, small changes since the last accepted refresh are skipped, so the
            // stored time and text are not rewritten on every call.
            if (!force && (Interpolation.A(elapsed - lastTime) < 0.1))
                return;

            // A negative span is clamped to zero and marks ScoreProblem rather than storing a
            // negative time.
            if (elapsed < 0.0)
            {
                Log.e("Time (" + elapsed + ") < 0");
                game.K().FB.aKb.ScoreProblem = true;
                elapsed = 0.0;
            }

            // The cast truncates, so 12.37 seconds is stored as 123 deciseconds.
            game.B(false).F().GameTimeDeciSecs = (Int32)(elapsed * 10);
            FormatTime(game.B(false).F().GameTimeDeciSecs, false);

            lastTime = elapsed;

            if(Platform2.IsMobileDetected())
                game.bvp(false).M().A(displayText);

            game.N().b();
        }

        // пробуем сделать читабельней
        public LocalizedText FormatTime(Int32 deciSecs, Boolean showTenths = true)
        {
            // Splits deciseconds into parts; 37254 gives 1 hour, 2 minutes, 5 seconds and 4
            // tenths, shown as "1:02:05.4", as "1:02:05" without tenths, or "1:02" when
            // ShowTimeFormat is 1.
            Int32 hours = deciSecs / 36000;
            deciSecs -= (hours * 36000);
            Int32 minutes = deciSecs / 600;
            deciSecs -= (minutes * 600);
            Int32 seconds = deciSecs / 10;
            deciSecs -= (seconds * 10);
            Int32 tenths = deciSecs;

            if (game.b(false).Misc.ShowTimeFormat == 1)
                displayText.ReplaceText("" + hours + ":" + minutes.ToString("D2"));
            else if(showTenths)
            {
                if(hours > 0)
                    displayText.ReplaceText("" + hours + ":" + minutes.ToString("D2") + ":" + seconds.ToString("D2") + "." + tenths);
                else
                    displayText.ReplaceText("" + minutes + ":" + seconds.ToString("D2") + "." + tenths);
            }
            else
            {
                if (hours > 0)
                    displayText.ReplaceText("" + hours + ":" + minutes.ToString("D2") + ":" + seconds.ToString("D2"));
                else
                    displayText.ReplaceText("" + minutes + ":" + seconds.ToString("D2"));
            }

            return displayText;
        }

    }
}

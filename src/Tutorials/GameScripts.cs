/*
 * Plays card, foundation, controller and music sounds for one game session, and keeps win and loss
 * tallies for finished games. SoundPlayer keeps all effect ids in one array laid out by its static
 * offsets. LoadSounds fills that array and UpdateVolumes sets the levels, and each play method
 * checks settings and game state before playing. The music track is static and shared, so
 * Initialize must run before LoadSounds or PlayGameMusic. GameStatistics records completed or
 * abandoned games into a DailyStatsFile and loads them back as StatsEntry slots for the total and
 * single-slot queries.
 */
using System;
using System.Collections.Generic;



using Tutorials;

namespace Tutorials {
    // Class for the game sound section.
    public class SoundPlayer {
        // Constants.
        public static readonly int CardDropCount = 5;
        /// <summary>
        /// The layout of soundIds is drops 0–4, pickups 5–9, deals 10–14, turns 15–19, foundation
        /// 20–32 and controller 33, which gives SoundCount 34. These static readonly fields
        /// initialize in textual order, so each must stay below the fields it reads, or it would
        /// read 0.
        /// </summary>
        public static readonly int CardPickupCount = CardDropCount;
        public static readonly int DealCount = 5;
        public static readonly int CardTurnCount = DealCount;
        public static readonly int CardDropStart = 0;
        public static readonly int CardPickupStart = CardDropStart + CardDropCount;
        public static readonly int DealStart = CardPickupStart + CardPickupCount;
        public static readonly int CardTurnStart = DealStart + DealCount;
        public static readonly int FoundationStart = CardTurnStart + CardTurnCount;
        public static readonly int FoundationCount = 13;
        public static readonly int ControllerSoundIndex = FoundationStart + FoundationCount;
        public static readonly int SoundCount = ControllerSoundIndex + 1;

        // Object variables.
        private GameSession game; // Progam.

        // Sound.
        private bool soundsLoaded;
        /// <summary>
        /// Set only after PlayGameMusic starts the track, and cleared by StopGameMusic.
        /// </summary>
        private bool musicPlaying;

        private App.Pictures.BH soundBank;
        /// <summary>
        /// Holds the soundBank id for each slot; -1 marks an empty slot, and the play methods skip
        /// negative ids.
        /// </summary>
        private int[] soundIds = new int[SoundCount];
        /// <summary>
        /// Static, so one track serves every SoundPlayer; Initialize sets it and ReleaseMusicTrack
        /// clears it.
        /// </summary>
        private static App.Pictures.Bg musicTrack = null;
        /// <summary>
        /// Starts at -1, so the first rotated foundation request lands on slot 0.
        /// </summary>
        private int foundationIndex = -1;

        // Public method section.

        public static bool Initialize(App.Options.GameBoard board) {
            // A second call keeps the existing track, calls Common.Log.i and still returns true.
            if (musicTrack != null) {
                Common.Log.i(null);
                return true;
            }

            musicTrack = new App.Pictures.Bg(board, App.Pictures.Bg.bkh.BDc, false, false, false, null);

            return true;
        }
        public static App.Pictures.Bg GetMusicTrack() {
            return musicTrack;
        }
        public static void ReleaseMusicTrack() {
            // Only clears the static reference; no call is made on the track.
            if (musicTrack == null) {
                return;
            }
            musicTrack = null;
        }

        // Constructors/destructors.
        public SoundPlayer(GameSession gameSession) {
            game = gameSession;
            Common.Log.B(game != null, "No gameP.");

            soundsLoaded = false;
            musicPlaying = false;
            int index;
            // Marks every slot empty until LoadSounds runs.
            for (index = 0; index < SoundCount; index++) {
                soundIds[index] = -1;
            }
        }

        public bool LoadSounds() {
            // Returns true without loading when sounds are already loaded or the sound setting is
            // off; it returns false only when Initialize has not created the music track.
            if (soundsLoaded) {
                Common.Log.e("Already loaded.");
                return true;
            }
            if (!game.F().aEW.aeJ.SoundOn) {
                return true;
            }
            if (musicTrack == null) {
                Common.Log.e("Sound engine not setup.");
                return false;
            }

            soundBank = new App.Pictures.BH(game.e(), musicTrack);
            int index;
            // Slots are cleared again, so ids from an earlier bank do not survive a reload.
            for (index = 0; index < SoundCount; index++) {
                soundIds[index] = -1;
            }
            soundBank.A();
            // soundBank.A(path, 1) returns the id stored in the slot, and a negative id is treated
            // as a failed load; the controller sound below passes 5 instead of 1.
            soundIds[CardDropStart + 0] = soundBank.A("Cards/Sounds/CardDrop1.wav", 1);
            soundIds[CardDropStart + 1] = soundBank.A("Cards/Sounds/CardDrop2.wav", 1);
            soundIds[CardDropStart + 2] = soundBank.A("Cards/Sounds/CardDrop3.wav", 1);
            soundIds[CardDropStart + 3] = soundBank.A("Cards/Sounds/CardDrop4.wav", 1);
            soundIds[CardDropStart + 4] = soundBank.A("Cards/Sounds/CardDrop5.wav", 1);

            soundIds[CardPickupStart + 0] = soundBank.A("Cards/Sounds/CardPickup1.wav", 1);
            soundIds[CardPickupStart + 1] = soundBank.A("Cards/Sounds/CardPickup2.wav", 1);
            soundIds[CardPickupStart + 2] = soundBank.A("Cards/Sounds/CardPickup3.wav", 1);
            soundIds[CardPickupStart + 3] = soundBank.A("Cards/Sounds/CardPickup4.wav", 1);
            soundIds[CardPickupStart + 4] = soundBank.A("Cards/Sounds/CardPickup5.wav", 1);

            soundIds[DealStart + 0] = soundBank.A("Cards/Sounds/Deal01.wav", 1);
            soundIds[DealStart + 1] = soundBank.A("Cards/Sounds/Deal02.wav", 1);
            soundIds[DealStart + 2] = soundBank.A("Cards/Sounds/Deal03.wav", 1);
            soundIds[DealStart + 3] = soundBank.A("Cards/Sounds/Deal04.wav", 1);
            soundIds[DealStart + 4] = soundBank.A("Cards/Sounds/Deal05.wav", 1);

            soundIds[CardTurnStart + 0] = soundBank.A("Cards/Sounds/CardTurn1.wav", 1);
            soundIds[CardTurnStart + 1] = soundBank.A("Cards/Sounds/CardTurn2.wav", 1);
            soundIds[CardTurnStart + 2] = soundBank.A("Cards/Sounds/CardTurn3.wav", 1);
            soundIds[CardTurnStart + 3] = soundBank.A("Cards/Sounds/CardTurn4.wav", 1);
            soundIds[CardTurnStart + 4] = soundBank.A("Cards/Sounds/CardTurn5.wav", 1);

            // One foundation sound per rank, each slightly higher in pitch.
            for (index = 0; index < FoundationCount; index++) {
                // All thirteen slots load the same file and differ only in pitch. The pitch is the
                // value read back through soundBank.A(id), minus 0.01, plus 0.016 per index, so
                // index 0 gives value − 0.01 and index 12 gives value + 0.182.
                soundIds[FoundationStart + index] = soundBank.A("Cards/Sounds/Foundation.wav", 1);
                if (soundIds[FoundationStart + index] >= 0) {
                    float pitch = soundBank.A(soundIds[FoundationStart + index]) - 0.01f + index * 0.016f;
                    soundBank.a(soundIds[FoundationStart + index], pitch);
                } else {
                    Common.Log.e("Could not load foundation sound");
                }
            }

            soundIds[ControllerSoundIndex + 0] = soundBank.A("Cards/Sounds/ControllerMove.wav", 5);

            // soundsLoaded ends true if any slot holds a valid id, and setting index to SoundCount
            // leaves the loop at the first hit; partial loads still count as loaded.
            soundsLoaded = false;
            for (index = 0; index < SoundCount; index++) {
                if (soundIds[index] >= 0) {
                    soundsLoaded = true;
                    index = SoundCount;
                }
            }
            if (!soundsLoaded) {
                Common.Log.C("No sounds were loaded");
            }

            // The levels are applied at once; UpdateVolumes would return early if soundsLoaded
            // were still false.
            UpdateVolumes();
            return true;
        }
        public void PlayMenuMusic() {
            // There are two sources of settings. When game.b(true) is non-null its Sounds block
            // decides; otherwise, when game.A(true) is non-null, the game.f() values are used.
            // With neither, only a log call is made.
            if (game.b(true) != null) {
                if (game.b(false).Sounds.MenuSoundsOn) {
                    game.D(false).A(musicTrack, game.b(false).Sounds.MenuSoundsVol,
                          true);
                } else if (game.D(false).f()) {
                    // With menu sounds off, G is called only when D(false).f() reports true.
                    game.D(false).G();
                }
            } else if (game.A(true) != null) {
                // An unset volume switches menu sounds on at 0.1 before the check below.
                if (!game.f().MenuSoundsVolume.HasValue) {
                    game.f().MenuSoundsOn = true;
                    game.f().MenuSoundsVolume = 0.1f;
                }
                if (game.f().MenuSoundsOn) {
                    game.D(false).A(musicTrack, game.f().MenuSoundsVolume.Value,
                          true);
                } else if (game.D(false).f()) {
                    game.D(false).G();
                }
            } else {
                Common.Log.c((Common.Log.LogCategory)null);
            }
        }

        public bool IsLoaded() {
            return soundsLoaded;
        }

        public void UpdateVolumes() {
            // Levels change only when a(true) is non-null with afZ set, the sound setting is on,
            // sounds are loaded and a bank exists.
            if (game.a(true) != null && game.a(false).afZ) {
                if (!game.F().aEW.aeJ.SoundOn) {
                    return;
                }
                if (!soundsLoaded) {
                    return;
                }
                if (soundBank == null) {
                    return;
                }
                // Each group gets its own share of the card volume: pickups and turns 0.9, deals
                // 0.8, drops 0.5 and foundation 0.3. The controller slot gets 0.2 of the
                // controller volume. With CardSoundsVol 0.6, a drop is set to 0.3.
                float scale = 1.0f;

                int index;
                for (index = 0; index < CardPickupCount; index++) {
                    soundBank.A(soundIds[CardPickupStart + index], game.b(false).Sounds.CardSoundsVol * 0.9f * scale); // Pickup
                }
                for (index = 0; index < CardDropCount; index++) {
                    soundBank.A(soundIds[CardDropStart + index], game.b(false).Sounds.CardSoundsVol * 0.5f * scale); // Drop
                }
                for (index = 0; index < DealCount; index++) {
                    soundBank.A(soundIds[DealStart + index], game.b(false).Sounds.CardSoundsVol * 0.8f * scale); // Deal
                }
                for (index = 0; index < CardTurnCount; index++) {
                    soundBank.A(soundIds[CardTurnStart + index], game.b(false).Sounds.CardSoundsVol * 0.9f * scale); // Turn
                }
                for (index = 0; index < FoundationCount; index++) {
                    soundBank.A(soundIds[FoundationStart + index], game.b(false).Sounds.CardSoundsVol * 0.3f * scale); // Foundation
                }

                soundBank.A(soundIds[ControllerSoundIndex], game.b(false).Sounds.ControllerSoundsVol * 0.2f * scale);
            }
        }

        /// <summary>
        /// The guards run in order: loaded, sound on, bank present, Help().isStarting false,
        /// R().m() false, and a non-negative id.
        /// </summary>
        public void PlayCardSound(int soundId) {
            if (!soundsLoaded) {
                return;
            }

            if (!game.F().aEW.aeJ.SoundOn) {
                return;
            }

            if (soundBank == null) {
                return;
            }

            if (game.bvp(false).Help().isStarting) {
                return;
            }

            if (game.R().m()) {
                return;
            }

            if (soundId < 0) {
                return;
            }

            int index = soundId;
            // A request for FoundationStart is rotated: foundationIndex steps from 0 to 12 and
            // wraps, so successive calls play slots 20, 21, … 32 and then 20 again.
            if (index == FoundationStart) {
                // Should not be called.
                Common.Log.e("Sould not be called.");
                foundationIndex++;
                if (foundationIndex >= FoundationCount) {
                    foundationIndex = 0;
                }
                index = FoundationStart + foundationIndex;
            }

            // The range is checked after the rotation; any id above 33 is logged and dropped.
            if (index < 0 || index >= SoundCount) {
                Common.Log.e("Bad sound num " + index.ToString() + ".");
                return;
            }

            if (soundIds[index] >= 0) {
                // Passes false as the second argument, where PlaySound passes true to the same
                // call.
                soundBank.A(soundIds[index], false);
            }
        }
        public void A(int soundId) => PlayCardSound(soundId);
        public void PlayEffect(int soundId) => PlayCardSound(soundId);

        // Foundation sound for a card rank.
        public void PlayFoundationSound(CardsCore.Cards.Rank rank) {
            if (!game.F().aEW.aeJ.SoundOn) {
                return;
            }

            if (!soundsLoaded) {
                return;
            }

            if (game.bvp(false).Help().isStarting) {
                return;
            }

            if (game.R().m()) {
                return;
            }

            int index;

            // A rank maps to slot FoundationStart + rank − 1, so rank 1 plays slot 20 and rank 13
            // plays slot 32; a rank of 14 or more plays slot 20.
            if ((int)rank >= 14) {
                index = FoundationStart;
            } else {
                index = FoundationStart + (int)rank - 1;
            }

            if (index < 0 || index >= SoundCount) {
                Common.Log.e("Bad sound num " + index.ToString() + ".");
                return;
            }

            if (soundIds[index] >= 0) {
                soundBank.A(soundIds[index], false);
            }
        }

        public void A(CardsCore.Cards.Rank rank) => PlayFoundationSound(rank);

        public void Notify(bool value) {
            // Nothing right now.
        }

        // Other sounds.
        public void PlaySound(int soundId) {
            // Same guards as PlayCardSound, but the range check applies to the id itself and there
            // is no foundation rotation.
            if (!game.F().aEW.aeJ.SoundOn) {
                return;
            }

            if (!soundsLoaded) {
                return;
            }

            if (soundBank == null) {
                return;
            }

            if (game.bvp(false).Help().isStarting) {
                return;
            }

            if (game.R().m()) {
                return;
            }

            if (soundId < 0 || soundId >= SoundCount) {
                Common.Log.e("Bad sound num " + soundId.ToString() + ".");
                return;
            }

            if (soundIds[soundId] >= 0) {
                soundBank.A(soundIds[soundId], true);
            }
        }

        public void PlayGameMusic() {
            // Returns early when the sound or game music setting is off, no track exists, music
            // already plays, or R().m() is true.
            if (!game.F().aEW.aeJ.SoundOn) {
                return;
            }

            if (!game.b(false).Sounds.GameMusicOn) {
                return;
            }

            if (musicTrack == null) {
                return;
            }

            if (musicPlaying) {
                return;
            }

            if (game.R().m()) {
                return;
            }

            // musicTrack.B must succeed with the track path before anything plays.
            if (!musicTrack.B(@"Solitaire/Sounds/GameOverRed.ogg")) {
                return;
            }

            // force is needed because musicPlaying is still false here; without it, the volume
            // update would return at once.
            UpdateMusicVolume(true);

            // If A(false) fails, the parameterless A runs, which is the same call StopGameMusic
            // makes. musicPlaying then stays false, so a later call can try again.
            if (!musicTrack.A(false)) {
                musicTrack.A();
                return;
            }

            musicPlaying = true;
        }
        public bool IsGameMusicPlaying() {
            return musicPlaying;
        }
        public void UpdateMusicVolume(bool force = false) {
            // Without force, the volume is changed only while music plays.
            if ((!force && !musicPlaying) || musicTrack == null) {
                return;
            }
            // Switching game music off while it plays stops the music instead of changing its
            // volume.
            if (!game.b(false).Sounds.GameMusicOn && musicPlaying) {
                StopGameMusic(false);
                return;
            }

            // GameMusicVol100 is divided by 100, so 75 becomes 0.75.
            musicTrack.A(game.b(false).Sounds.GameMusicVol100 / 100.0f);
        }
        public void StopGameMusic(bool fadeOut) {
            if (!musicPlaying) {
                return;
            }

            // The flag is cleared before the null test, so it stays false even when the track is
            // gone.
            musicPlaying = false;

            if (musicTrack == null) {
                return;
            }

            musicTrack.A();
        }

        // Get if the music is paused.
        public void StopMusic(bool fadeOut) => StopGameMusic(fadeOut);

        public bool IsPaused() {
            return false;
        }

        // Destruction.
        public void Release(bool stopMenuMusic) {
            // With no track, this returns before touching the bank or the flags.
            if (musicTrack == null) {
                return;
            }

            // Stops game music first, then releases the bank, then calls G on D(false) if asked.
            // soundsLoaded goes false, so the play calls return early and LoadSounds can load
            // again.
            StopGameMusic(true);

            if (soundBank != null) {
                soundBank.A();
                soundBank = null;
            }
            if (stopMenuMusic) {
                game.D(false).G();
            }

            soundsLoaded = false;
        }
    }

    // Game log.
    public class GameStatistics {
        // Object variables.
        private GameSession game; // Program.
        /// <summary>
        /// One StatsEntry per slot counted by CountDaysSinceFirst; LoadStats fills the list, and
        /// GetTotals and GetEntry read it.
        /// </summary>
        private System.Collections.Generic.List<StatsEntry> entries;
        private DailyStatsFile dailyStats;

        public GameStatistics(GameSession gameSession) {
            game = gameSession;
            Common.Log.B(game != null, "No game.");

            entries = new System.Collections.Generic.List<StatsEntry>();
            dailyStats = new DailyStatsFile(gameSession);
        }

        public void RecordGame(bool completed, bool abandoned, int score = 0) { // End game statistics function
            // Tutorial games are never recorded. Exactly one of completed and abandoned must be
            // true; both or neither is logged and ignored.
            if (game.K().FB.aKb.TutorialGame) {
                return;
            }
            if ((!completed && !abandoned) || (completed && abandoned)) {
                Common.Log.e("Parameter Error");
                return;
            }

            // AddedToStats is 0 when the game is not yet handled, 1 when it was handled as
            // abandoned and 2 when it was handled as completed. An abandon after a completion
            // resets it to 0 without recording, and any other repeat is logged and ignored.
            if (game.K().FB.aKb.AddedToStats > 0) {
                if (game.K().FB.aKb.AddedToStats == 2 && abandoned) {
                    game.K().FB.aKb.AddedToStats = 0;
                    return;
                }
                Common.Log.e("Game already added to stats (" + completed.ToString() + ", " + abandoned.ToString() + ")");
                return;
            }

            if (completed) {
                game.N().d();
            }
            if (abandoned) {
                game.N().D();
            }

            bool record = false;

            // An abandoned game counts only once HasReachedPlayLimit is true, yet the flag is set
            // to 1 either way. For example, with NumPlays 3 an abandon marks the game handled and
            // records nothing. A completion always counts.
            if (abandoned) {
                if (HasReachedPlayLimit()) {
                    record = true;
                }
                game.K().FB.aKb.AddedToStats = 1;
            }
            if (completed) {
                record = true;
                game.K().FB.aKb.AddedToStats = 2;
            }

            if (!record) {
                return;
            }

            // A counted game adds one to NumPlays in the options and is recorded through O(). l()
            // is then refreshed, and today's daily entry receives the result and score.
            game.B(false).F().GameOptions.NumPlays++;
            game.O().RecordGamePlayed(game.K().BL());

            CalendarDate today = CalendarDate.f();

            game.l().Refresh(true);
            dailyStats.Record(today, completed, score);
        }

        public void FlushStats() {
            dailyStats.Touch();
        }

        // Get if enough games were played.
        public bool HasReachedPlayLimit() {
            // True from 8 plays upward, read from K().FB.aKb.
            if (game.K().FB.aKb.NumPlays >= 8) {
                return true;
            }
            return false;
        }

        public void A(bool completed, bool abandoned, int score = 0) => RecordGame(completed, abandoned, score);
        public bool a() => HasReachedPlayLimit();

        public void ResetStats() {
            dailyStats.DeleteFile();
        }

        public void SaveStats() {
            dailyStats.CompactFile();
        }

        public int LoadStats() {
            entries.Clear();
            // The count comes from the stats file along with the first date; zero or a negative
            // count is returned as is, with the list left empty.
            int count = dailyStats.CountDaysSinceFirst(out CalendarDate firstDate);

            if (count <= 0) {
                return count;
            }
            // Zeroed entries are added first because LoadTallies fills the existing list; its
            // return value becomes the result.
            for (int index = 0; index < count; index++) {
                entries.Add(new StatsEntry() {
                    winCount = 0,
                    lossCount = 0,
                    totalScore = 0
                });
            }
            return dailyStats.LoadTallies(entries);
        }
        internal void GetTotals(int index, int to, out int wins, out int losses) { // Calculate stat count
            wins = 0;
            losses = 0;

            // Outputs start at zero and stay zero when index is outside 0..K().Fs − 1 or the list
            // is missing; index plays no other part in the sums.
            if (index < 0 || index >= game.K().Fs) {
                return;
            }
            if (entries == null) {
                return;
            }
            int end = 0;

            // A negative to sums every entry. Otherwise to is inclusive and capped at the list
            // size, so to = 2 over five entries sums entries 0, 1 and 2.
            if (to < 0) {
                end = entries.Count;
            } else {
                end = to + 1;
                if (end > entries.Count) {
                    end = entries.Count;
                }
            }
            int winTotal = 0;
            int lossTotal = 0;

            for (int entryIndex = 0; entryIndex < end; entryIndex++) {
                winTotal = winTotal + entries[entryIndex].winCount;
                lossTotal += entries[entryIndex].lossCount;
            }

            wins = winTotal;
            losses = lossTotal;
        }
        internal void GetEntry(int index, int entryIndex, out int wins, out int losses, out int score) { // Calculate stat count (single mode)
            wins = 0;
            losses = 0;
            score = 0;

            if (index < 0 || index >= game.K().Fs) {
                return;
            }
            if (entries == null) {
                return;
            }
            // An out-of-range entryIndex leaves all three outputs at zero.
            if (entryIndex < 0 || entryIndex >= entries.Count) {
                return;
            }

            wins = entries[entryIndex].winCount;
            losses = entries[entryIndex].lossCount;
            score = entries[entryIndex].totalScore;
        }

        public void ClearStats() {
            // Flushes the daily file and empties the list; totals read zero until LoadStats runs
            // again.
            dailyStats.Flush();
            entries.Clear();
        }

        public bool SubmitStats() {
            // Returns false without reading when game.G() is false.
            if (!game.G()) {
                Common.Log.h(null);
                return false;
            }

            GameStatsFile statsFile = new GameStatsFile(game);
            System.Collections.Generic.List<GameStatsFile.GameEntry> gameEntries = statsFile.ReadEntries();
            // The old file is flushed right after reading; a null read means there is nothing to
            // convert and counts as success.
            statsFile.Flush();

            if (gameEntries == null) {
                return true;
            }
            // On a failed upgrade the entries are dropped and false is returned, with no backup
            // made; on success BackupFile runs. Both paths clear the list and force a garbage
            // collection afterwards.
            if (!dailyStats.UpgradeFromNameFiles(gameEntries)) {
                gameEntries.Clear();
                System.GC.Collect();
                return false;
            }
            statsFile.BackupFile();
            gameEntries.Clear();
            System.GC.Collect();
            return true;
        }

        // Nested Class
        internal class StatsEntry {
            /// <summary>
            /// Counters start at zero in LoadStats and are summed by GetTotals; totalScore is
            /// returned only by GetEntry.
            /// </summary>
            public int winCount;
            public int lossCount;
            public int totalScore;

            /// <summary>
            /// Every call adds the score and a game: a win when flagged (completed), else a loss.
            /// </summary>
            public void Add(bool flagged, int score) {
                if (flagged) {
                    this.winCount++;
                } else {
                    this.lossCount++;
                }
                this.totalScore = this.totalScore + score;
            }
        }
    }
}

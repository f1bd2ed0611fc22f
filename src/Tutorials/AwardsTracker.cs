/*
 * Keeps lifetime solitaire statistics in a serialized file and feeds them to an AwardManager that
 * shows award progress. LoadStatistics must run first: it reads the file or builds fresh data,
 * then rebuilds the award task list. The Record and Add event methods bump counters in _fileData,
 * set a dirty flag and ask the manager to refresh. The manager pulls values back through the
 * FillBasicActionInfo callback, which must set the same task keys, under the same platform
 * condition, that FillMessageEmitter adds. SaveAsync writes the data, and WaitForPendingSaves
 * waits for a running save and saves again if anything is still unsaved.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Engine;
using Common;
using App.Options;
using App.Pictures;
using GameCode = Solitaire.Core.GenClass.GameCode;

namespace Tutorials
{
    /// <summary>
    /// A utility class which handles stats and awards.
    /// </summary>
    class AwardsTracker
    {
        //=======================================================================
        // Constructor

        public AwardsTracker(GameSession game)
        {
            _main = game;

            _game = game.GetBoard();
            _messageEmitter = new AwardManager(game.GetBoard(), game.GetBoard().SafeAsyncSerial, SoundPlayer.GetMusicTrack(), true, 0.5f);
            // Registers FillBasicActionInfo as the manager's callback for current counter values;
            // that method returns early while _fileData is null, so the callback is harmless
            // before LoadStatistics runs.
            _messageEmitter.SetUpdateCallback(new AwardManager.UpdateCallback(this.FillBasicActionInfo));

            // Award display scale is 0.5 on phones and 0.8 everywhere else.
            if (Platform2.IsPhoneDetected())
            {
                _messageEmitter.DisplayScale = 0.5f;
            }
            else
            {
                _messageEmitter.DisplayScale = 0.8f;
            }
        }

        //=======================================================================
        // General Functions

        public AwardManager GetAwards()
        {
            return _messageEmitter;
        }

        public AwardManager A() => GetAwards();

        public void UpdateSoundVolume()
        {
            // Uses the configured award volume when award sounds are on, otherwise 0;
            // FillMessageEmitter reapplies this after each rebuild.
            _messageEmitter.SetVolume(_main.Settings(false).Sounds.AwardsSoundsOn ? _main.Settings(false).Sounds.AwardsSoundsVol : 0.0f);
        }

        private string GetStringForFile(bool readOnly)
        {
            // Builds the stats file path under roaming app data with the name "awd", passing
            // readOnly through; loading asks with false and saving with true.
            return _main.GetApp(false).FilePather.CreateFilePath(_main.GetApp(false).GetRoamingAppData(), "awd", readOnly, false);
        }

        public void LoadStatistics()
        {
            String filePath = GetStringForFile(readOnly: false);
            // With no file, _fileData stays as it was and the fallback below runs only if it is
            // still null.
            if (FileStorage.FileExists(null, filePath, false))
            {
                bool couldRead;
                _fileData = _game.SafeAsyncSerial.DeserializeObjectX<AwardsTracker.FileData>(null, filePath, out couldRead);
                if (couldRead && _fileData != null)
                {
                    // A readable file with a null Games map is repaired in place so later lookups
                    // can index it.
                    if (_fileData.Games == null)
                    {
                        Log.Warning("No games in file data.");
                        _fileData.Games = new Dictionary<GameCode, FileDataGame>();
                    }
                }
                else
                {
                    // An unreadable file or a null result is discarded, so the fallback below
                    // builds fresh data instead of keeping a partial object.
                    _fileData = null;
                }
            }

            if (_fileData == null)
            {
                _fileData = new AwardsTracker.FileData();
                // Fresh data starts with the share count taken from ShareCounter; false skips the
                // dirty flag and refresh, because the task list is rebuilt on the next line
                // anyway.
                RecordShares(false);
            }

            // Runs only after _fileData is set, because the rebuilt tasks get their values from
            // FillBasicActionInfo, which reads _fileData.
            FillMessageEmitter();
        }

        /// <summary>
        /// Guard for every event and save path: false only when _fileData is null (LoadStatistics
        /// has not run), and a null Games map is replaced so GetFileDataGame can index it.
        /// </summary>
        bool CreateDataIfNeeded()
        {
            if (_fileData == null)
            {
                Log.Fail(null);
                return (false);
            }
            else if (_fileData.Games == null)
            {
                Log.Warning("No game.");
                _fileData.Games = new Dictionary<GameCode, FileDataGame>();
            }

            return (true);
        }

        void DataChanged()
        {
            // Dirty flag that WaitForPendingSaves reads; SaveAsync clears it.
            if (!_anyWonGameDataChangedSinceLastSave)
            {
                _anyWonGameDataChangedSinceLastSave = true;
            }
        }

        public bool SaveAndWait()
        {
            // Blocks the caller until SaveAsync finishes and returns its result.
            return AsyncRunner.RunSync<bool>(() => SaveAsync());
        }

        public async Task<bool> SaveAsync()
        {
            if (!this.CreateDataIfNeeded())
            {
                return (false);
            }

            // _currentlySaving brackets the await so WaitForPendingSaves can poll it; the dirty
            // flag is cleared after the await whatever the serializer returned.
            _currentlySaving = true;
            bool res = await _game.SafeAsyncSerial.SerializeAsync(null, this.GetStringForFile(true), _fileData);
            _currentlySaving = false;
            _anyWonGameDataChangedSinceLastSave = false;
            return (res);
        }

        public void WaitForPendingSaves()
        {
            if (!this.CreateDataIfNeeded())
            {
                return;
            }

            // Polls every 0.01 for at most ten seconds while a save is in flight.
            System.DateTime timeout = System.DateTime.Now.AddSeconds(10.0);
            while (_currentlySaving && System.DateTime.Now < timeout)
            {
                FloatCompare.Sleep(0.01);
            }

            // A save still running after the timeout is treated as unsaved data, which forces the
            // synchronous save below.
            if (_currentlySaving)
            {
                Log.Warning("Ongoing saves did not finish.");
                _anyWonGameDataChangedSinceLastSave = true;
            }

            if (_anyWonGameDataChangedSinceLastSave)
            {
                SaveAndWait();
            }
        }

        void FillMessageEmitter()
        {
            // The share task gets 3 as this argument, or 5 on a watch; no other task uses it.
            int bicTasks = 3;
            if (Platform2.IsWatch())
            {
                bicTasks = 5;
            }

            // Clearing first lets repeated calls rebuild the list instead of adding duplicate
            // tasks.
            _messageEmitter.Clear();

            // Each task is keyed by one CacheKey below; FillBasicActionInfo looks tasks up by
            // these same keys, so adding or removing a task here needs the matching change there.
            _messageEmitter.AddTask(OPT_NumGames, 0, 25, 250, 2500, true, 5, 1, "PLAYER", "Awards_PlayerTitle", null, "Awards_PlayerDesc", null);
            _messageEmitter.AddTask(OPT_NumWins, 0, 10, 100, 1000, true, 10, 4, "WINNER", "Awards_WinnerTitle", null, "Awards_WinnerDesc", null);
            _messageEmitter.AddTask(OPT_NumScores, 0, 10, 100, 1000, true, 10, 13, "CONTENDER", "Awards_ContenderTitle", null, "Awards_ContenderDesc", null);
            _messageEmitter.AddTask(OPT_NumCardsRevealed, 0, 100, 1000, 10000, true, 5, 16, "REVEALER", "Awards_RevealerTitle", null, "Awards_RevealerDesc", null);
            _messageEmitter.AddTask(OPT_NumPyramidWon, 0, 10, 100, 1000, true, 10, 22, "PYRAMID_MASTER", "Awards_PyramidMasterTitle", null, "Awards_PyramidMasterDesc", null);
            _messageEmitter.AddTask(OPT_NumScorpionWon, 0, 10, 100, 1000, true, 12, 28, "SCORPION_MASTER", "Awards_ScorpionMasterTitle", null, "Awards_ScorpionMasterDesc", null);
            _messageEmitter.AddTask(OPT_NumMystical, 0, 1, 5, 25, false, 10, 46, "MYSTICAL", "Awards_MysticalTitle", null, "Awards_MysticalDesc", null);
            // The share task is left out on Windows Phone, and FillBasicActionInfo skips it under
            // the same test so the task counts still match.
            if (!Platform2.IsWindowsPhone())
            {
                _messageEmitter.AddTask(OPT_NumShares, 0, 1, 2, bicTasks, false, 5, 49, "SHARE", "Awards_ShareTitle", null, "Awards_ShareDesc", null);
            }

            _messageEmitter.Refresh();

            UpdateSoundVolume();
        }

        //=======================================================================
        // Events

        public void AddRevealedCards(int numCards)
        {
            if (!CreateDataIfNeeded())
            {
                return;
            }
            else if (_main.GetMatch().HasTimeTrialInfo())
            {
                return;
            }

            _fileData.NumTableauCardsRevealed += numCards;
            DataChanged();

            // Refreshes only when the total lands on a multiple of 100: 95 plus 5 gives 100 and
            // refreshes, but 98 plus 5 gives 103 and does not.
            if (_fileData.NumTableauCardsRevealed % 100 == 0)
            {
                _messageEmitter.RefreshAwards();
            }
        }

        public void RecordGamePlayed(GameCode gameCode)
        {
            if (!CreateDataIfNeeded())
            {
                return;
            }
            else if (gameCode == GameCode.Unknown)
            {
                Log.Warning("No game code.");
                return;
            }

            // Time-trial games are not counted as played.
            if (_main.GetMatch().HasTimeTrialInfo())
            {
                return;
            }

            // The overall total goes up even when no per-game record could be obtained.
            _fileData.NumGamesPlayed++;

            bool isNew;
            FileDataGame fdg = GetFileDataGame(gameCode, out isNew);
            if (fdg != null)
            {
                fdg.NumPlayed++;
            }

            DataChanged();

            _messageEmitter.RefreshAwards();
        }

        public void RecordGameWon(GameCode gameCode, int score)
        {
            if (!CreateDataIfNeeded())
            {
                return;
            }
            else if (gameCode == GameCode.Unknown)
            {
                Log.Warning("No game code.");
                return;
            }

            if (_main.GetMatch().HasTimeTrialInfo())
            {
                return;
            }

            _fileData.NumGamesWon++;

            bool isNew;
            FileDataGame fdg = GetFileDataGame(gameCode, out isNew);
            if (fdg != null)
            {
                fdg.NumWon++;

                // The pyramid and scorpion checks use the session's current game class, not
                // gameCode, and run only when a per-game record exists.
                if (_main.GetGameClass().IsPyramidTypeGame())
                {
                    _fileData.NumPyramidTypeWins++;
                }

                if (_main.GetGameClass().IsScorpionTypeGame(true, true, false))
                {
                    _fileData.NumScorpionTypeWins++;
                }
            }

            // The score > 0 test keeps 0 out, since 0 % 1111 is also 0. For example 3333 counts as
            // a multiple of 1111, 1234 and 4321 count by exact match, and 1233 does not count.
            if (score > 0)
            {
                if (score % 1111 == 0 || score == 1234 || score == 4321)
                {
                    _fileData.NumMysticalScores++;
                }
            }

            DataChanged();

            _messageEmitter.RefreshAwards();
        }

        /// <summary>
        /// Unlike the played and won paths, there is no time-trial check here, so submitted scores
        /// count in every mode.
        /// </summary>
        public void RecordScoreSubmitted(GameCode gameCode, int score)
        {
            if (!CreateDataIfNeeded())
            {
                return;
            }
            else if (gameCode == GameCode.Unknown)
            {
                Log.Warning("No game code.");
                return;
            }

            _fileData.NumScoresSubmitted++;

            bool isNew;
            FileDataGame fdg = GetFileDataGame(gameCode, out isNew);
            if (fdg != null)
            {
                fdg.NumScoresSubmitted++;
            }

            DataChanged();

            _messageEmitter.RefreshAwards();
        }

        /// <summary>
        /// Returns the per-game record for gc, creating it when it is absent; madeNew is true only
        /// when a new key was added. Callers must pass CreateDataIfNeeded first so _fileData.Games
        /// is not null.
        /// </summary>
        private FileDataGame GetFileDataGame(GameCode gc, out bool madeNew)
        {
            madeNew = false;
            if (gc == GameCode.Unknown)
            {
                Log.Warning("No game code.");
                return (null);
            }

            if (_fileData.Games.ContainsKey(gc))
            {
                // A key stored with a null value is given a new record in place, and madeNew stays
                // false.
                if (_fileData.Games[gc] == null)
                {
                    Log.Warning("No game data was set for '" + gc.ToString() + "'.");
                    _fileData.Games[gc] = new AwardsTracker.FileDataGame();
                }

                return (_fileData.Games[gc]);
            }
            madeNew = true;
            _fileData.Games.Add(gc, new AwardsTracker.FileDataGame());
            return (_fileData.Games[gc]);
        }

        public void a(bool sendInformation) => RecordShares(sendInformation);

        /// <summary>
        /// Counts the number of shares done.
        /// </summary>
        public void RecordShares(bool sendInformation)
        {
            // Shares are not counted on Windows Phone, where the share award is left out, so there
            // NumSharesDone stays at its loaded value.
            if (Platform2.IsWindowsPhone())
            {
                return;
            }
            else if (!CreateDataIfNeeded())
            {
                return;
            }

            // The count is recomputed from ShareCounter and replaces the stored value instead of
            // adding to it.
            ShareCounter temp = new ShareCounter(_game, _main.GetBoard().SafeAsyncSerial);

            _fileData.NumSharesDone = temp.CountShares();
            // A count of 0 returns without marking data dirty or refreshing awards.
            if (_fileData.NumSharesDone == 0)
            {
                return;
            }

            // LoadStatistics passes false because the task list is rebuilt right after; callers
            // outside this class pass true to persist the count and refresh at once.
            if (sendInformation)
            {
                DataChanged();
                _messageEmitter.RefreshAwards();
            }
        }

        /// <summary>
        /// Pushes each counter into its task by key and counts the tasks it set: 8 normally and 7
        /// on Windows Phone. A mismatch with the manager's task count means FillMessageEmitter and
        /// this method have drifted apart, and only a warning is logged.
        /// </summary>
        void FillBasicActionInfo()
        {
            if (_fileData == null)
            {
                return;
            }

            int og = 0;

            _messageEmitter.GetTaskById(OPT_NumGames, true).SetValue(_fileData.NumGamesPlayed);
            og++;
            _messageEmitter.GetTaskById(OPT_NumWins, true).SetValue(_fileData.NumGamesWon);
            og++;
            _messageEmitter.GetTaskById(OPT_NumScores, true).SetValue(_fileData.NumScoresSubmitted);
            og++;
            _messageEmitter.GetTaskById(OPT_NumCardsRevealed, true).SetValue(_fileData.NumTableauCardsRevealed);
            og++;
            _messageEmitter.GetTaskById(OPT_NumPyramidWon, true).SetValue(_fileData.NumPyramidTypeWins);
            og++;
            _messageEmitter.GetTaskById(OPT_NumScorpionWon, true).SetValue(_fileData.NumScorpionTypeWins);
            og++;
            _messageEmitter.GetTaskById(OPT_NumMystical, true).SetValue(_fileData.NumMysticalScores);
            og++;
            if (!Platform2.IsWindowsPhone())
            {
                _messageEmitter.GetTaskById(OPT_NumShares, true).SetValue(_fileData.NumSharesDone);
                og++;
            }

            if (og != _messageEmitter.GetTaskCount())
            {
                Log.Warning(String.Format("Tasks not aligned ({0} not {1}).", og, _messageEmitter.GetTaskCount()));
            }
        }

        /// <summary>
        /// Task ids shared by FillMessageEmitter (AddTask) and FillBasicActionInfo (GetTaskById).
        /// </summary>
        static readonly CacheKey OPT_NumGames = new CacheKey("Gamr");
        static readonly CacheKey OPT_NumWins = new CacheKey("Winr");
        static readonly CacheKey OPT_NumScores = new CacheKey("Cont");
        static readonly CacheKey OPT_NumCardsRevealed = new CacheKey("Revl");
        static readonly CacheKey OPT_NumPyramidWon = new CacheKey("Pyra");
        static readonly CacheKey OPT_NumScorpionWon = new CacheKey("Scor");
        static readonly CacheKey OPT_NumMystical = new CacheKey("Myst");
        static readonly CacheKey OPT_NumShares = new CacheKey("Shar");

        private GameBoard _game;
        private GameSession _main;
        private AwardManager _messageEmitter;
        /// <summary>
        /// Set on every counter change and cleared after each save; WaitForPendingSaves uses it to
        /// decide whether to save.
        /// </summary>
        private bool _anyWonGameDataChangedSinceLastSave;
        private bool _currentlySaving;
        private FileData _fileData;

        /// <summary>
        /// Serialized stats payload; the event methods in this class write only some of its
        /// counters.
        /// </summary>
        class FileData
        {
            /// <summary>
            /// This is a long, unlike the other counters, because it grows by several cards for
            /// every move that reveals cards.
            /// </summary>
            public long NumTableauCardsRevealed;

            public int NumGamesPlayed;
            public int NumGamesWon;
            public int NumFreeCellTypeWins;
            public int NumKlondikeTypeWins;
            public int NumPyramidTypeWins;
            public int NumSpiderTypeWins;
            public int NumScorpionTypeWins;
            public int NumFanTypeWins;
            public int NumSkillWins;
            public int NumLuckWins;
            public int NumDifficultWins;
            public int NumTripleDeckWins;

            public int NumScoresSubmitted;
            public int NumMysticalScores;
            public int NumSharesDone;

            /// <summary>
            /// Per-game records keyed by game code; GetFileDataGame creates the entries on demand.
            /// </summary>
            public Dictionary<GameCode, FileDataGame> Games;

            public FileData()
            {
                Games = new Dictionary<GameCode, FileDataGame>();
            }

            /// <summary>
            /// Counts game codes whose record exists and has NumPlayed above 0; null entries are
            /// skipped, and a null map gives 0.
            /// </summary>
            public int GetNumDifferentGamesPlayed()
            {
                if (Games == null)
                {
                    return (0);
                }

                int rv = 0;
                foreach (KeyValuePair<GameCode, FileDataGame> kvp in Games)
                {
                    if (kvp.Value != null && kvp.Value.NumPlayed > 0)
                    {
                        rv++;
                    }
                }
                return (rv);
            }

            /// <summary>
            /// Same as GetNumDifferentGamesPlayed, but counts records with at least one win.
            /// </summary>
            public int GetNumDifferentGamesWon()
            {
                if (Games == null)
                {
                    return (0);
                }

                int rv = 0;
                foreach (KeyValuePair<GameCode, FileDataGame> kvp in Games)
                {
                    if (kvp.Value != null && kvp.Value.NumWon > 0)
                    {
                        rv++;
                    }
                }
                return (rv);
            }
        }

        /// <summary>
        /// Per-game counters stored under one game code in FileData.Games.
        /// </summary>
        class FileDataGame
        {
            public int NumPlayed;
            public int NumWon;
            public int NumScoresSubmitted;

            public FileDataGame() { }
        }
    }
}

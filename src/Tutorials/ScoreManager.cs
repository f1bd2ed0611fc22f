/*
 * Computes the running score of the current game, keeps a local high-score file per game for the
 * current player, and passes scores to an online HighScoreTable. RecalculateScore builds the score
 * from the rules that GetScoringRules picks for gen.CurrentGame, stores it in the session options
 * and refreshes the shared LocalizedText. At game end AddGameScore loads the game's file into
 * scores, prunes the player's older and weaker entries, appends the new entry and saves it, with a
 * mark field recording which entry to highlight. The local queries reload the file before
 * searching it. Every file path depends on gen.CurrentGame, which RenamePlayer and
 * RemoveAllOwnScores step through and then restore. The online table is set up on first use, keyed
 * by GetSetNum, which encodes the game code and the speed.
 */
using System;
using System.Collections.Generic;
using CardsCore;
using Solitaire.Core;
using Common;
using App.Options;
using App.Pictures;

namespace Tutorials
{
	public class ScoreManager
	{
		/// <summary>
		/// Supplies a game-specific bonus that RecalculateScore adds after all penalties and before
		/// the score is clamped at zero.
		/// </summary>
		public delegate int BonusProvider();
		
		/// <summary>
		/// Per-game scoring weights. GetScoringRules builds a fresh copy on each call, so changing
		/// a copy has no lasting effect.
		/// </summary>
		public struct ScoringRules
		{
			/// <summary>
			/// Rule number that GetRulePoints applies to each adjacent pair or single card. Any
			/// negative value turns off the whole pair-scanning block in RecalculateScore unless
			/// SecondRuleType is set.
			/// </summary>
			public int ColumnRuleType;
			
			/// <summary>
			/// Checked only for pairs that earned nothing under ColumnRuleType, so one pair never
			/// scores under both rules.
			/// </summary>
			public int SecondRuleType;
			
			/// <summary>
			/// Multiplies the stock and waste card counts in RecalculateScore. GetScoringRules
			/// leaves it at 0 for every game, so those terms currently add nothing.
			/// </summary>
			public int CardStockWastePenalty;
			
			public int CardFoundBonus;
			
			public int TabRuleBonus;
			
			public int SecondRuleBonus;
			
			/// <summary>
			/// Zero turns off the time penalty entirely. Otherwise whole elapsed seconds are
			/// divided by this value, with the remainder dropped.
			/// </summary>
			public int TimePenaltyIntervalSecs;
			
			public int TimePenalty;
			
			public int CheatUndoPenalty;
			
			public int UndoPenalty;
			
			public int NoMovePenalty;
			
			/// <summary>
			/// Subtracted once at the start of every recalculation, not once per game.
			/// </summary>
			public int StartPenalty;
			
			public ScoreManager.BonusProvider BonusCallback;
		}
		
		/// <summary>
		/// Matches the 100-entry cap that LoadScoreFile and AddGameScore enforce with the literal
		/// 100.
		/// </summary>
		public const int MaxScores = 100;
		
		private GameSession game = null;
		
		private WindowInput window = null;
		
		private GenClass gen = null;
		
		private LocalizedText scoreText = null;
		
		/// <summary>
		/// Copy of the most recent entry AddGameScore stored. LoadScoreFile compares each loaded
		/// line against it so the entry stays highlighted after a reload.
		/// </summary>
		private HighScoreTable.ScoreEntry lastAddedScore = null;
		
		private HighScoreTable scoreTable = null;
		
		/// <summary>
		/// Local entries for the current game. After LoadScoreFile or SaveScoreFile they are sorted
		/// best first by CompareScores.
		/// </summary>
		public List<HighScoreTable.ScoreEntry> scores = null;
		
		/// <summary>
		/// Rebuilt by FilterScoresByRange from scores. It holds references to the same entry
		/// objects, not copies.
		/// </summary>
		public List<HighScoreTable.ScoreEntry> filteredScores = null;
		
		/// <summary>
		/// Index in scores of the last entry carrying a nonzero mark when SaveScoreFile ran, or -1
		/// if there is none. highlightGameNum records which game that index belongs to.
		/// </summary>
		public int highlightIndex = -1;
		
		public int highlightGameNum = -1;
		
		public int Hj
		{
			get { return this.highlightIndex; }
			set { this.highlightIndex = value; }
		}
		
		/// <summary>
		/// Matches the literal 2 that SaveScoresIfPlayed compares NumPlays against.
		/// </summary>
		public const int MinPlaysToSave = 2;
		
		/// <summary>
		/// Set on every SubmitScore call, including calls that fail validation.
		/// </summary>
		private HighScoreTable.ScoreEntry submittingScore = null;
		
		private const int RefreshIntervalSecs = 60;
		
		public HighScoreTable GetScoreTable()
		{
			return this.scoreTable;
		}
		
		public HighScoreTable A() => this.GetScoreTable();
		
		/// <summary>
		/// Each dependency is checked with Common.Log.B right after it is fetched. A null game
		/// would still fail on the next dereference, because nothing returns early.
		/// </summary>
		internal ScoreManager(GameSession game)
		{
			this.game = game;
			Common.Log.B(this.game != null, "No game.");
			this.window = this.game.D(false);
			Common.Log.B(this.window != null, "No mwin.");
			this.gen = game.K();
			Common.Log.B(this.gen != null, "No gen.");
			this.scoreText = new LocalizedText("0");
			this.highlightIndex = -1;
			this.highlightGameNum = -1;
			this.lastAddedScore = new HighScoreTable.ScoreEntry();
			this.scores = new List<HighScoreTable.ScoreEntry>();
			this.filteredScores = new List<HighScoreTable.ScoreEntry>();
			// The online table is bound to the "Scores" folder, which is created here if it does
			// not exist, but it is not set up. SetupScoreTable does that later, on first use.
			this.scoreTable = new HighScoreTable(this.game.e().a("Scores", true), this.game.e().akU, false);
		}
		
		/// <summary>
		/// Resets the online table only if it was set up. Finalization order is not deterministic,
		/// so a finalizer must not rely on it.
		/// </summary>
		~ScoreManager()
		{
			this.CloseScoreTable();
		}
		
		public void a() => this.ResetScore();
		
		/// <summary>
		/// The score is first zeroed and displayed, so that if RecalculateScore returns early, the
		/// player sees 0 rather than the old value.
		/// </summary>
		public void ResetScore()
		{
			this.game.B(false).F().GameScore = 0;
			this.UpdateScoreText();
			this.RecalculateScore();
		}
		
		public void B() => this.ClearScore();
		
		public void ClearScore()
		{
			this.game.B(false).F().GameScore = 0;
			this.UpdateScoreText();
			this.RecalculateScore();
		}
		
		public void b() => this.RecalculateScore();
		
		/// <summary>
		/// Rebuilds the whole score from the current game state each time instead of applying
		/// increments, so calling it repeatedly is harmless. Example with the default rules: 10
		/// cards in foundations give +500, 95.0 seconds (950 deciseconds) give -95, two normal
		/// undos give -40 and one unused move gives -2, for a score of 363.
		/// </summary>
		public void RecalculateScore()
		{
			// When any of these three conditions holds, the stored score and its text are left
			// untouched.
			if (this.gen.CurrentGameState.aKB)
			{
				return;
			}
			if (this.gen.FL != 0)
			{
				return;
			}
			if (this.game.Q().d())
			{
				return;
			}
			int num = 0;
			ScoreManager.ScoringRules rules = this.GetScoringRules();
			num -= rules.StartPenalty;
			num += (this.gen.CurrentGameState.aKb.TotalCards - this.gen.CurrentGameState.aKb.NumDealtOrig) * rules.CardStockWastePenalty;
			num -= this.gen.CurrentGameState.aKC.Jk.NumCards * rules.CardStockWastePenalty;
			num -= this.gen.CurrentGameState.aKc.Jk.NumCards * rules.CardStockWastePenalty;
			// Every card in every aKd group earns CardFoundBonus, so the bonus grows with the
			// number of cards, not with the number of groups.
			for (int i = 0; i < this.gen.CurrentGameState.aKd.A(); i++)
			{
				num += rules.CardFoundBonus * this.gen.CurrentGameState.aKd.a(i).Jk.NumCards;
			}
			// Two passes follow, one over aKE groups with isTableau true and one over aKe groups
			// with isTableau false. Each pass totals its matches separately and multiplies them by
			// TabRuleBonus and SecondRuleBonus.
			if (rules.ColumnRuleType >= 0 || rules.SecondRuleType >= 0)
			{
				int num2 = 0;
				int num3 = 0;
				for (int j = 0; j < this.gen.CurrentGameState.aKE.A(); j++)
				{
					CardGroup cardGroup = this.gen.CurrentGameState.aKE.a(j);
					if (cardGroup.Jk.NumCards > 1)
					{
						for (int k = 1; k < cardGroup.Jk.NumCards; k++)
						{
							// Pairs are compared top-down, card k-1 against card k, and both must
							// have iX set. A group of n cards gives up to n-1 scoring pairs.
							Card card = cardGroup.A(k - 1);
							Card card2 = cardGroup.A(k);
							if (card.iX && card2.iX)
							{
								int num4 = num2;
								num2 += this.GetRulePoints(rules.ColumnRuleType, true, j, card, card2);
								// Since num2 is unchanged, ColumnRuleType gave this pair nothing,
								// so the same pair is offered to SecondRuleType.
								if (num4 == num2)
								{
									num3 += this.GetRulePoints(rules.SecondRuleType, true, j, card, card2);
								}
							}
						}
					}
					else if (cardGroup.Jk.NumCards == 1)
					{
						// A lone card is passed with a null nextCard. Only rule 21 can score it,
						// because rules 1 to 6 all require both cards.
						Card card3 = cardGroup.A(0);
						if (card3.iX)
						{
							int num5 = num2;
							num2 += this.GetRulePoints(rules.ColumnRuleType, true, j, card3, null);
							if (num5 == num2)
							{
								num3 += this.GetRulePoints(rules.SecondRuleType, true, j, card3, null);
							}
						}
					}
				}
				// The counts are added before being reset, so the second pass cannot overwrite the
				// first pass's total.
				num += num2 * rules.TabRuleBonus;
				num += num3 * rules.SecondRuleBonus;
				num2 = 0;
				num3 = 0;
				for (int l = 0; l < this.gen.CurrentGameState.aKe.A(); l++)
				{
					CardGroup cardGroup2 = this.gen.CurrentGameState.aKe.a(l);
					if (cardGroup2.Jk.NumCards > 1)
					{
						for (int m = 1; m < cardGroup2.Jk.NumCards; m++)
						{
							Card card4 = cardGroup2.A(m - 1);
							Card card5 = cardGroup2.A(m);
							if (card4.iX && card5.iX)
							{
								int num6 = num2;
								num2 += this.GetRulePoints(rules.ColumnRuleType, false, l, card4, card5);
								if (num6 == num2)
								{
									num3 += this.GetRulePoints(rules.SecondRuleType, false, l, card4, card5);
								}
							}
						}
					}
					else if (cardGroup2.Jk.NumCards == 1)
					{
						Card card6 = cardGroup2.A(0);
						if (card6.iX)
						{
							int num7 = num2;
							num2 += this.GetRulePoints(rules.ColumnRuleType, false, l, card6, null);
							if (num7 == num2)
							{
								num3 += this.GetRulePoints(rules.SecondRuleType, false, l, card6, null);
							}
						}
					}
				}
				num += num2 * rules.TabRuleBonus;
				num += num3 * rules.SecondRuleBonus;
			}
			int num8 = 0;
			if (rules.TimePenaltyIntervalSecs > 0)
			{
				// Integer division throughout. For example, 1234 deciseconds with a 5-second
				// interval gives 123 / 5 = 24 intervals.
				num8 = this.game.B(false).F().GameTimeDeciSecs / 10 / rules.TimePenaltyIntervalSecs;
			}
			num -= num8 * rules.TimePenalty;
			num -= this.gen.CurrentGameState.aKb.UndoNumCheats * rules.CheatUndoPenalty;
			num -= this.gen.CurrentGameState.aKb.UndoNumNormals * rules.UndoPenalty;
			num -= this.gen.CurrentGameState.aKb.NumUnusedMoves * rules.NoMovePenalty;
			if (rules.BonusCallback != null)
			{
				num += rules.BonusCallback();
			}
			// A negative total is stored as 0, so a long or undo-heavy game never shows a negative
			// score.
			if (num < 0)
			{
				num = 0;
			}
			this.game.B(false).F().GameScore = num;
			this.UpdateScoreText();
		}
		
		public LocalizedText GetScoreText()
		{
			return this.scoreText;
		}
		
		public LocalizedText GetScoreDisplayText() => this.GetScoreText();
		
		/// <summary>
		/// The text object is updated in place, so anything already holding it shows the new value.
		/// On mobile it is also handed to a separate display.
		/// </summary>
		public void UpdateScoreText()
		{
			this.scoreText.ReplaceText(this.game.B(false).F().GameScore.ToString());
			if (Platform2.IsMobileDetected())
			{
				this.game.bvp(false).M().b(this.scoreText);
			}
		}
		
		public void D() => this.SaveScoresIfPlayed();
		
		/// <summary>
		/// Only saves after at least two plays, and never submits online.
		/// </summary>
		public void SaveScoresIfPlayed()
		{
			if (this.gen.CurrentGameState.aKb.NumPlays >= 2)
			{
				this.AddGameScore(false);
			}
		}
		
		public void AddAndSubmitScore()
		{
			this.AddGameScore(true);
		}
		
		public void d() => this.AddAndSubmitScore();
		
		/// <summary>
		/// Returns null for an out-of-range CurrentGame, and callers treat a null path as failure.
		/// The name comes from gen.O for the current game, with ".sco" or ".scn" chosen by
		/// oldFormat. Every caller passes false.
		/// </summary>
		public string GetScoreFilePath(bool createFolder, bool oldFormat)
		{
			if (this.gen.CurrentGame < 0 || this.gen.CurrentGame >= this.gen.GameCount)
			{
				Common.Log.e("Invalid game num " + this.gen.CurrentGame.ToString());
				return null;
			}
			if (oldFormat)
			{
				return this.game.e().a("Scores", createFolder) + "/" + this.gen.O(this.gen.CurrentGame) + ".sco";
			}
			return this.game.e().a("Scores", createFolder) + "/" + this.gen.O(this.gen.CurrentGame) + ".scn";
		}
		
		/// <summary>
		/// Order matters. Marks are cleared and lastAddedScore is reset before any early return, so
		/// a rejected game leaves no stale highlight. The file is loaded, pruned, extended and
		/// saved only after every check passes.
		/// </summary>
		public void AddGameScore(bool submit)
		{
			this.highlightIndex = -1;
			for (int i = 0; i < this.scores.Count; i++)
			{
				FieldRefExtensions.c(this.scores[i]) = 0;
			}
			this.lastAddedScore = new HighScoreTable.ScoreEntry();
			if (this.gen.CurrentGameState.aKb.TutorialGame)
			{
				return;
			}
			if (!this.game.a(false).afZ)
			{
				Common.Log.e("User not loaded");
				return;
			}
			int num = this.game.B(false).F().GameScore;
			// A zero score, a score above 200000, a zero game time or a ScoreProblem flag each end
			// the method without saving.
			if (num == 0)
			{
				return;
			}
			if (num > 200000)
			{
				Common.Log.C("AddGameScore: AS_IS");
				return;
			}
			if (this.game.B(false).F().GameTimeDeciSecs == 0)
			{
				Common.Log.C("AddGameScore: AS_DS");
				return;
			}
			// CheckPlayTime runs before ScoreProblem is read, so ScoreProblem is tested only after
			// it.
			this.game.l().CheckPlayTime("AS");
			if (this.gen.CurrentGameState.aKb.ScoreProblem)
			{
				Common.Log.C("AddGameScore: AS_SP");
				return;
			}
			if (submit)
			{
				this.game.O().RecordGameWon(this.game.K().BL(), num);
			}
			// LoadScoreFile may mark the entry equal to the previous lastAddedScore, but that copy
			// was just reset. Clearing the marks again anyway leaves 99 and 1 as the only marks
			// the steps below can find.
			this.LoadScoreFile();
			for (int j = 0; j < this.scores.Count; j++)
			{
				FieldRefExtensions.c(this.scores[j]) = 0;
			}
			CalendarDate today = CalendarDate.G();
			// k runs over the stored speed values 1 and 2 (GameSpeed + 1). Because LoadScoreFile
			// sorted the list best first, the first match in each date bucket is the player's best
			// there. Weaker entries from earlier years, earlier months, or more than eight days
			// back in the current month are marked 99 for removal.
			for (int k = 1; k < 3; k++)
			{
				int num2 = -1;
				int num3 = -1;
				int num4 = -1;
				for (int l = 0; l < this.scores.Count; l++)
				{
					HighScoreTable.ScoreEntry entry = this.scores[l];
					// Only the current player's own entries are pruned. The user id and the name
					// must both match.
					if (FieldRefExtensions.D(entry) == k && entry.UserId == this.game.a(false).A() && StringUtil.A(entry.Name, this.game.a(false).A(true)))
					{
						if (num2 < 0)
						{
							num2 = FieldRefExtensions.A(entry);
						}
						if (entry.Date.Year < today.Year)
						{
							if (FieldRefExtensions.A(entry) < num2)
							{
								FieldRefExtensions.c(this.scores[l]) = 99;
							}
						}
						else
						{
							if (num3 < 0)
							{
								num3 = FieldRefExtensions.A(entry);
							}
							if (entry.Date.Month < today.Month)
							{
								if (FieldRefExtensions.A(entry) < num3)
								{
									FieldRefExtensions.c(this.scores[l]) = 99;
								}
							}
							else
							{
								if (num4 < 0)
								{
									num4 = FieldRefExtensions.A(entry);
								}
								// Example: on the 20th, an entry dated the 11th or earlier (11 <
								// 20 - 8) is dropped if it scores below the best of the current
								// month. Before the 9th, no entry in the current month is dropped.
								if (today.Day >= 9 && entry.Date.Day < today.Day - 8 && FieldRefExtensions.A(entry) < num4)
								{
									FieldRefExtensions.c(this.scores[l]) = 99;
								}
							}
						}
					}
				}
			}
			// Removal walks forward and steps m back after each RemoveAt, so the entry shifted
			// into slot m is still checked.
			for (int m = 0; m < this.scores.Count; m++)
			{
				if (FieldRefExtensions.c(this.scores[m]) == 99)
				{
					this.scores.RemoveAt(m);
					m--;
				}
			}
			// At most one entry is removed, the last and therefore weakest in sort order, making
			// room so the count stays within 100 after the Add.
			if (this.scores.Count >= 100)
			{
				this.scores.RemoveAt(this.scores.Count - 1);
			}
			// The mark 1 set below is what SaveScoreFile turns into highlightIndex. The speed is
			// stored as GameSpeed + 1, which FilterScoresByRange undoes.
			HighScoreTable.ScoreEntry newEntry = new HighScoreTable.ScoreEntry();
			newEntry.SetNumber = this.GetSetNum(false);
			newEntry.Date = today;
			newEntry.UserId = this.game.a(false).A();
			newEntry.Name = this.game.a(false).A(true);
			newEntry.CountryCode = this.GetStoredCountryCode();
			newEntry.FacebookId = this.GetUserId();
			FieldRefExtensions.c(newEntry) = 1;
			FieldRefExtensions.A(newEntry) = num;
			FieldRefExtensions.b(newEntry) = (sbyte)(submit ? 1 : 0);
			FieldRefExtensions.C(newEntry) = (sbyte)(this.gen.CurrentGameState.aKb.GameStartedWithSeed ? 1 : 0);
			FieldRefExtensions.D(newEntry) = (sbyte)(this.game.b(false).GameSpeed + 1);
			FieldRefExtensions.a(newEntry) = this.game.B(false).F().GameTimeDeciSecs;
			FieldRefExtensions.B(newEntry) = this.gen.CurrentGameState.aKb.ShuffleSeed;
			newEntry.Code = Platform2.GetPlatformCode(false, false, false, false);
			// The new entry is appended unsorted. SaveScoreFile sorts the list before computing
			// the highlight index.
			this.scores.Add(newEntry);
			this.game.l().Refresh(true);
			this.lastAddedScore = new HighScoreTable.ScoreEntry();
			// A separate copy is kept so that later edits to the list entry, such as GetBest*
			// setting FacebookId, do not change what LoadScoreFile compares against.
			Utility.CopyMembersFrom<HighScoreTable.ScoreEntry>(this.lastAddedScore, newEntry);
			this.SaveScoreFile();
		}
		
		public HighScoreTable.ScoreEntry a(bool logMissing) => this.GetLastAddedScore(logMissing);
		
		/// <summary>
		/// Returns null, and logs if asked to, when the stored copy's points value is not positive,
		/// for example after a rejected AddGameScore.
		/// </summary>
		public HighScoreTable.ScoreEntry GetLastAddedScore(bool logMissing = true)
		{
			if (FieldRefExtensions.A(this.lastAddedScore) <= 0)
			{
				if (logMissing)
				{
					Common.Log.e("No last added score.");
				}
				return null;
			}
			return this.lastAddedScore;
		}
		
		public bool A(HighScoreTable.ScoreEntry first, HighScoreTable.ScoreEntry second, bool ignoreCode) => this.ScoresEqual(first, second, ignoreCode);
		
		/// <summary>
		/// Compares field by field and returns false at the first difference. Two nulls count as
		/// unequal. Code can be excluded because the local file does not store it, which is why
		/// LoadScoreFile passes true.
		/// </summary>
		public bool ScoresEqual(HighScoreTable.ScoreEntry first, HighScoreTable.ScoreEntry second, bool ignoreCode)
		{
			if (first == null || second == null)
			{
				Common.Log.B((Common.Log.LogCategory)null);
				return false;
			}
			if (FieldRefExtensions.A(first) != FieldRefExtensions.A(second))
			{
				return false;
			}
			if (FieldRefExtensions.a(first) != FieldRefExtensions.a(second))
			{
				return false;
			}
			if (FieldRefExtensions.b(first) != FieldRefExtensions.b(second))
			{
				return false;
			}
			if (FieldRefExtensions.C(first) != FieldRefExtensions.C(second))
			{
				return false;
			}
			if (FieldRefExtensions.D(first) != FieldRefExtensions.D(second))
			{
				return false;
			}
			if (first.SetNumber != second.SetNumber)
			{
				return false;
			}
			if (!first.Date.A(second.Date))
			{
				return false;
			}
			if (first.UserId != second.UserId)
			{
				return false;
			}
			if (!StringUtil.A(first.Name, second.Name))
			{
				return false;
			}
			if (!StringUtil.A(first.CountryCode, second.CountryCode))
			{
				return false;
			}
			if (!ignoreCode && first.Code != second.Code)
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Sorts, recomputes the highlight and writes the whole list. It returns false when there
		/// is no path or the write fails, and the list in memory is kept either way.
		/// </summary>
		public bool SaveScoreFile()
		{
			if (this.scores.Count > 0)
			{
				this.scores.Sort(new Comparison<HighScoreTable.ScoreEntry>(this.CompareScores));
			}
			this.highlightIndex = -1;
			// The loop does not stop at the first match, so if several entries carry a mark, the
			// last one in sorted order becomes highlightIndex.
			for (int i = 0; i < this.scores.Count; i++)
			{
				if (FieldRefExtensions.c(this.scores[i]) != 0)
				{
					this.highlightIndex = i;
					this.highlightGameNum = this.gen.CurrentGame;
				}
			}
			string text = this.GetScoreFilePath(true, false);
			if (StringUtil.A(text))
			{
				return false;
			}
			// Marks, the platform code and FacebookId are not written, so they do not survive a
			// reload.
			ScoreManager.LocalScoresFileData localScoresFileData = new ScoreManager.LocalScoresFileData();
			localScoresFileData.Version = 7.1f;
			localScoresFileData.GameName = this.gen.O(this.gen.CurrentGame);
			localScoresFileData.Lines = new ScoreManager.LocalScoresFileDataLine[this.scores.Count];
			for (int j = 0; j < this.scores.Count; j++)
			{
				HighScoreTable.ScoreEntry entry = this.scores[j];
				localScoresFileData.Lines[j] = new ScoreManager.LocalScoresFileDataLine();
				localScoresFileData.Lines[j].Points = FieldRefExtensions.A(entry);
				localScoresFileData.Lines[j].Submitted = FieldRefExtensions.b(entry);
				localScoresFileData.Lines[j].SeededStart = FieldRefExtensions.C(entry);
				localScoresFileData.Lines[j].SpeedLevel = FieldRefExtensions.D(entry);
				localScoresFileData.Lines[j].Date = entry.Date;
				localScoresFileData.Lines[j].GameTimeDeciSecs = FieldRefExtensions.a(entry);
				localScoresFileData.Lines[j].ShuffleSeed = FieldRefExtensions.B(entry);
				// FileHelper carries the entry's UserId. RenamePlayer and IsValid read it under
				// that name.
				localScoresFileData.Lines[j].FileHelper = entry.UserId;
				localScoresFileData.Lines[j].PlayerName = entry.Name;
				localScoresFileData.Lines[j].CountryCode = entry.CountryCode;
				localScoresFileData.Lines[j].SetNum = entry.SetNumber;
			}
			if (!this.game.Bz.akU.B(text, localScoresFileData))
			{
				Common.Log.e("Could not write local scores data.");
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Rebuilds scores from disk and notifies the same listener, D().b(), at the start and on
		/// every exit. A missing file gives an empty list, and an unreadable file or one with a
		/// different version is deleted.
		/// </summary>
		public void LoadScoreFile()
		{
			this.scores.Clear();
			this.game.bvp(false).D().b();
			string text = this.GetScoreFilePath(false, false);
			if (StringUtil.A(text) || !FileStorage.g(text, false))
			{
				this.game.bvp(false).D().b();
				return;
			}
			bool flag;
			ScoreManager.LocalScoresFileData localScoresFileData = this.game.Bz.akU.A<ScoreManager.LocalScoresFileData>(text, out flag);
			// A file that reads without error but yields no data leaves the list empty and is
			// kept. Only a read error (flag false) deletes it.
			if (!flag || localScoresFileData == null)
			{
				if (!flag)
				{
					FileStorage.F(text, true);
				}
				this.game.bvp(false).D().b();
				return;
			}
			// Version 7.1f here must match the value SaveScoreFile writes. Any other version is
			// discarded rather than converted.
			if (localScoresFileData.Version != 7.1f)
			{
				Common.Log.e("File version: " + localScoresFileData.Version.ToString() + " != " + 7.1f.ToString());
				FileStorage.F(text, true);
				this.game.bvp(false).D().b();
				return;
			}
			if (localScoresFileData.Lines != null)
			{
				uint num = this.GetSetNum(false);
				for (int i = 0; i < localScoresFileData.Lines.Length; i++)
				{
					// Lines after the first 100 accepted are ignored.
					if (this.scores.Count < 100)
					{
						ScoreManager.LocalScoresFileDataLine localScoresFileDataLine = localScoresFileData.Lines[i];
						// Lines saved with set number 0 are adopted into the current set. Lines
						// from any other set are skipped with a log.
						if (localScoresFileDataLine.SetNum == 0u)
						{
							Common.Log.d("Setting set num for older local score");
							localScoresFileDataLine.SetNum = num;
						}
						if (localScoresFileDataLine.SetNum == num)
						{
							HighScoreTable.ScoreEntry item = new HighScoreTable.ScoreEntry
							{
								SetNumber = localScoresFileDataLine.SetNum,
								Date = localScoresFileDataLine.Date,
								UserId = localScoresFileDataLine.FileHelper,
								Name = localScoresFileDataLine.PlayerName,
								CountryCode = localScoresFileDataLine.CountryCode
							};
							FieldRefExtensions.A(item) = localScoresFileDataLine.Points;
							FieldRefExtensions.b(item) = localScoresFileDataLine.Submitted;
							FieldRefExtensions.C(item) = localScoresFileDataLine.SeededStart;
							FieldRefExtensions.D(item) = localScoresFileDataLine.SpeedLevel;
							FieldRefExtensions.a(item) = localScoresFileDataLine.GameTimeDeciSecs;
							FieldRefExtensions.B(item) = localScoresFileDataLine.ShuffleSeed;
							// Restores the highlight mark on the entry that matches the last added
							// score, ignoring Code because the file does not store it.
							if (this.ScoresEqual(item, this.lastAddedScore, true))
							{
								FieldRefExtensions.c(item) = 1;
							}
							this.scores.Add(item);
						}
						else
						{
							Common.Log.e(string.Format("Line set num {0} != {1}.", localScoresFileDataLine.SetNum, num));
						}
					}
				}
			}
			if (this.scores.Count > 0)
			{
				this.scores.Sort(new Comparison<HighScoreTable.ScoreEntry>(this.CompareScores));
			}
			this.game.bvp(false).D().b();
		}
		
		/// <summary>
		/// Works directly on each game's file without touching scores. It returns true even if some
		/// files could not be read or written, and false only for bad arguments or no games.
		/// </summary>
		public bool RenamePlayer(ushort userId, string oldName, string newName)
		{
			if (userId == 0 || StringUtil.A(oldName) || StringUtil.A(newName))
			{
				Common.Log.B((Common.Log.LogCategory)null);
				return false;
			}
			if (this.gen.GameCount < 1)
			{
				Common.Log.h(null);
				return false;
			}
			int currentGame = this.gen.CurrentGame;
			// GetScoreFilePath builds the path from gen.CurrentGame, so the loop steps that value
			// through every game and restores the caller's value afterwards.
			this.gen.CurrentGame = 0;
			while (this.gen.CurrentGame < this.gen.GameCount)
			{
				string text = this.GetScoreFilePath(false, false);
				if (StringUtil.a(text) && FileStorage.g(text, false))
				{
					bool flag;
					ScoreManager.LocalScoresFileData localScoresFileData = this.game.Bz.akU.A<ScoreManager.LocalScoresFileData>(text, out flag);
					if (flag && localScoresFileData != null)
					{
						if (localScoresFileData.Version == 7.1f && localScoresFileData.Lines != null)
						{
							int num = 0;
							for (int i = 0; i < localScoresFileData.Lines.Length; i++)
							{
								// Lines already carrying newName are skipped. A line under a
								// different old name is still renamed, and the mismatch is only
								// logged.
								if (localScoresFileData.Lines[i].FileHelper == userId && !StringUtil.A(localScoresFileData.Lines[i].PlayerName, newName))
								{
									if (!StringUtil.A(localScoresFileData.Lines[i].PlayerName, oldName))
									{
										Common.Log.d("Old name was '" + localScoresFileData.Lines[i].PlayerName + "' not '" + oldName + "'.");
									}
									localScoresFileData.Lines[i].PlayerName = newName;
									num++;
								}
							}
							// A file is rewritten only if at least one line changed. A failed
							// write is not reported.
							if (num > 0)
							{
								this.game.Bz.akU.B(text, localScoresFileData);
							}
						}
						else
						{
							Common.Log.e("Not updating file: " + FileNameUtil.c(text));
						}
					}
				}
				this.gen.CurrentGame++;
			}
			this.gen.CurrentGame = currentGame;
			return true;
		}
		
		/// <summary>
		/// Sorts best first: higher points, then shorter game time. For example, 500 points in 900
		/// deciseconds against 500 in 1200 gives 900 - 1200 = -300, so the faster entry comes
		/// first.
		/// </summary>
		private int CompareScores(HighScoreTable.ScoreEntry first, HighScoreTable.ScoreEntry second)
		{
			if (FieldRefExtensions.A(first) != FieldRefExtensions.A(second))
			{
				return FieldRefExtensions.A(second) - FieldRefExtensions.A(first);
			}
			if (FieldRefExtensions.a(first) != FieldRefExtensions.a(second))
			{
				return FieldRefExtensions.a(first) - FieldRefExtensions.a(second);
			}
			// Names are compared in reverse order as a last tiebreaker. A null Name on the first
			// entry would throw here.
			return second.Name.CompareTo(first.Name);
		}
		
		/// <summary>
		/// Removes every entry for the current game whose name and country both match the player,
		/// then rewrites the file even if nothing was removed. An empty or missing file is left
		/// untouched.
		/// </summary>
		public void RemoveOwnScores()
		{
			this.LoadScoreFile();
			if (this.scores.Count <= 0)
			{
				return;
			}
			int num = this.scores.Count;
			for (int i = 0; i < this.scores.Count; i++)
			{
				HighScoreTable.ScoreEntry entry = this.scores[i];
				if (i < num && StringUtil.A(entry.Name, this.game.a(false).A(true)) && StringUtil.A(entry.CountryCode, this.game.a(false).afX))
				{
					this.scores.RemoveAt(i);
					num--;
					i--;
				}
			}
			if (this.scores.Count != num)
			{
				Common.Log.c((Common.Log.LogCategory)null);
			}
			this.SaveScoreFile();
		}
		
		/// <summary>
		/// Loads, filters and saves each game's file in turn, then restores CurrentGame.
		/// </summary>
		public void RemoveAllOwnScores()
		{
			int currentGame = this.gen.CurrentGame;
			for (int i = 0; i < this.gen.GameCount; i++)
			{
				this.gen.CurrentGame = i;
				this.RemoveOwnScores();
			}
			this.gen.CurrentGame = currentGame;
		}
		
		/// <summary>
		/// Dialog callback registered by SubmitScore. Only choice BHE acts, and it removes the
		/// player's own entries that have a nonzero seeded-start field C.
		/// </summary>
		public void HandleGameReset(WindowInput.DialogChoice choice)
		{
			if (choice != WindowInput.DialogChoice.BHE)
			{
				return;
			}
			this.LoadScoreFile();
			if (this.scores.Count <= 0)
			{
				return;
			}
			int num = this.scores.Count;
			for (int i = 0; i < this.scores.Count; i++)
			{
				HighScoreTable.ScoreEntry entry = this.scores[i];
				if (i < num && StringUtil.A(entry.Name, this.game.a(false).A(true)) && StringUtil.A(entry.CountryCode, this.game.a(false).afX) && FieldRefExtensions.C(entry) != 0)
				{
					this.scores.RemoveAt(i);
					num--;
					i--;
				}
			}
			if (this.scores.Count != num)
			{
				Common.Log.c((Common.Log.LogCategory)null);
			}
			this.SaveScoreFile();
			((EventListener)this.game.bvp(false).D()).A((object)null);
		}
		
		/// <summary>
		/// Keeps entries of the current set whose stored speed minus 1 equals speed and whose date
		/// passes CompareDates for the range. Range 0 accepts every date. It always returns true.
		/// </summary>
		public bool FilterScoresByRange(HighScoreTable.Range range, bool firstFlag, sbyte speed, bool secondFlag)
		{
			this.filteredScores.Clear();
			CalendarDate today = CalendarDate.G();
			uint num = this.GetSetNum(false);
			for (int i = 0; i < this.scores.Count; i++)
			{
				HighScoreTable.ScoreEntry entry = this.scores[i];
				if (entry.SetNumber == num)
				{
					if ((int)FieldRefExtensions.D(entry) - 1 == (int)speed)
					{
						bool flag;
						bool flag2;
						bool flag3;
						bool flag4;
						HighScoreTable.CompareDates(ref today, ref entry.Date, out flag, out flag2, out flag3, out flag4);
						if ((int)range == 0 || (range == HighScoreTable.Range.Year & flag4) || (range == HighScoreTable.Range.Month & flag3) || (range == HighScoreTable.Range.Week & flag2) || (range == HighScoreTable.Range.Day & flag))
						{
							this.filteredScores.Add(entry);
						}
					}
				}
				else
				{
					Common.Log.e(string.Format("Score set num {0} != {1}.", entry.SetNumber, num));
				}
			}
			return true;
		}
		
		/// <summary>
		/// Starts from the defaults and applies overrides. Independent if-blocks set
		/// CheatUndoPenalty and then ColumnRuleType, and later blocks override earlier ones. After
		/// that, a single else-if chain applies at most one group of bonus and penalty changes.
		/// </summary>
		public ScoreManager.ScoringRules GetScoringRules()
		{
			ScoreManager.ScoringRules result = default(ScoreManager.ScoringRules);
			result.ColumnRuleType = -1;
			result.SecondRuleType = -1;
			result.CardStockWastePenalty = 0;
			result.CardFoundBonus = 50;
			result.TabRuleBonus = 25;
			result.SecondRuleBonus = 10;
			result.TimePenaltyIntervalSecs = 1;
			result.TimePenalty = 1;
			result.CheatUndoPenalty = 100;
			result.UndoPenalty = 20;
			result.NoMovePenalty = 2;
			result.StartPenalty = 0;
			result.BonusCallback = null;
			// Games in this list get no separate penalty for cheat undos.
			if (this.gen.CurrentGame == this.gen.CQ || this.gen.CurrentGame == this.gen.Dq || this.gen.CurrentGame == this.gen.CU || this.gen.CurrentGame == this.gen.Cu || this.gen.CurrentGame == this.gen.CV || this.gen.CurrentGame == this.gen.CZ || this.gen.CurrentGame == this.gen.cc || this.gen.CurrentGame == this.gen.cG || this.gen.CurrentGame == this.gen.cg || this.gen.CurrentGame == this.gen.cl || this.gen.CurrentGame == this.gen.cn || this.gen.CurrentGame == this.gen.cO || this.gen.CurrentGame == this.gen.cp || this.gen.CurrentGame == this.gen.cq || this.gen.CurrentGame == this.gen.cS || this.gen.CurrentGame == this.gen.cT || this.gen.CurrentGame == this.gen.cv || this.gen.CurrentGame == this.gen.GameNumHalfDeck || this.gen.CurrentGame == this.gen.GameNumFullDeck || this.gen.CurrentGame == this.gen.cz || this.gen.CurrentGame == this.gen.Db || this.gen.CurrentGame == this.gen.DD || this.gen.CurrentGame == this.gen.Dc || this.gen.aR() || this.gen.CurrentGame == this.gen.Di || this.gen.CurrentGame == this.gen.Dj || this.gen.CurrentGame == this.gen.DJ || this.gen.CurrentGame == this.gen.Dt || this.gen.CurrentGame == this.gen.DW || this.gen.CurrentGame == this.gen.Dv)
			{
				result.CheatUndoPenalty = 0;
			}
			if (this.gen.CurrentGame == this.gen.CR || this.gen.CurrentGame == this.gen.Cw || this.gen.CurrentGame == this.gen.cB || this.gen.CurrentGame == this.gen.cb || this.gen.CurrentGame == this.gen.cH || this.gen.CurrentGame == this.gen.ch || this.gen.CurrentGame == this.gen.cJ || this.gen.CurrentGame == this.gen.cj || this.gen.CurrentGame == this.gen.cn || this.gen.CurrentGame == this.gen.cr || this.gen.CurrentGame == this.gen.ct || this.gen.CurrentGame == this.gen.cU || this.gen.CurrentGame == this.gen.cu || this.gen.CurrentGame == this.gen.cW || this.gen.CurrentGame == this.gen.cw || this.gen.CurrentGame == this.gen.cy || this.gen.CurrentGame == this.gen.cz || this.gen.CurrentGame == this.gen.DA || this.gen.CurrentGame == this.gen.Dr || this.gen.CurrentGame == this.gen.Ds || this.gen.CurrentGame == this.gen.Dt || this.gen.CurrentGame == this.gen.Dy || this.gen.CurrentGame == this.gen.DZ)
			{
				// A game in several of these lists ends with the value from the last matching
				// block. For example, Cu is in both the first and second lists and ends with type
				// 2, and cG ends with 21.
				result.ColumnRuleType = 1;
			}
			if (this.gen.CurrentGame == this.gen.Cu || this.gen.CurrentGame == this.gen.cD || this.gen.CurrentGame == this.gen.cf || this.gen.CurrentGame == this.gen.cM || this.gen.CurrentGame == this.gen.cm || this.gen.CurrentGame == this.gen.cN || this.gen.CurrentGame == this.gen.Db || this.gen.CurrentGame == this.gen.DC || this.gen.CurrentGame == this.gen.Dj || this.gen.CurrentGame == this.gen.DJ || this.gen.CurrentGame == this.gen.Dk || this.gen.CurrentGame == this.gen.SkipCardCheckGameA || this.gen.CurrentGame == this.gen.SkipCardCheckGameB || this.gen.CurrentGame == this.gen.SkipCardCheckGameC || this.gen.CurrentGame == this.gen.DN || this.gen.CurrentGame == this.gen.Dn || this.gen.CurrentGame == this.gen.SkipCardCheckGameD || this.gen.CurrentGame == this.gen.SkipCardCheckGameE || this.gen.CurrentGame == this.gen.SkipCardCheckGameF || this.gen.CurrentGame == this.gen.Dp || this.gen.CurrentGame == this.gen.DQ || this.gen.CurrentGame == this.gen.Dx || this.gen.A(false, false, false))
			{
				result.ColumnRuleType = 2;
			}
			if (this.gen.CurrentGame == this.gen.CU || this.gen.CurrentGame == this.gen.cq)
			{
				result.ColumnRuleType = 6;
			}
			if (this.gen.CurrentGame == this.gen.Cr)
			{
				result.ColumnRuleType = 3;
			}
			if (this.gen.CurrentGame == this.gen.cG || this.gen.CurrentGame == this.gen.cg || this.gen.CurrentGame == this.gen.cO)
			{
				result.ColumnRuleType = 21;
			}
			if (this.gen.CurrentGame == this.gen.Du)
			{
				result.ColumnRuleType = 5;
			}
			if (this.gen.CurrentGame == this.gen.CS)
			{
				result.ColumnRuleType = 4;
			}
			// Only the first matching branch of this chain applies, so a game in two branch
			// conditions gets only the earlier branch.
			if (this.gen.CurrentGame == this.gen.CQ || this.gen.CurrentGame == this.gen.Dq)
			{
				result.CardFoundBonus = 0;
				result.UndoPenalty = 100;
				result.BonusCallback = new ScoreManager.BonusProvider(this.game.K().x);
			}
			else if (this.gen.CurrentGame == this.gen.CV)
			{
				result.CardFoundBonus = 0;
				result.TabRuleBonus = 0;
				result.UndoPenalty = 100;
				result.BonusCallback = new ScoreManager.BonusProvider(this.game.K().M);
			}
			else if (this.gen.CurrentGame == this.gen.cd)
			{
				result.CheatUndoPenalty = 50;
				result.NoMovePenalty = 0;
			}
			else if (this.gen.CurrentGame == this.gen.GameNumHalfDeck || this.gen.CurrentGame == this.gen.GameNumFullDeck)
			{
				result.CardFoundBonus = 0;
				result.TabRuleBonus = 0;
				result.UndoPenalty = 0;
				result.BonusCallback = new ScoreManager.BonusProvider(this.game.K().z);
			}
			else if (this.gen.CurrentGame == this.gen.cZ)
			{
				result.CardFoundBonus = 0;
				result.TabRuleBonus = 0;
				result.BonusCallback = new ScoreManager.BonusProvider(this.game.K().z);
			}
			else if (this.gen.CurrentGame == this.gen.CZ)
			{
				result.CardFoundBonus = 25;
				result.UndoPenalty = 100;
			}
			else if (this.gen.CurrentGame == this.gen.cD)
			{
				result.SecondRuleType = 6;
			}
			else if (this.gen.CurrentGame == this.gen.cG || this.gen.CurrentGame == this.gen.cg)
			{
				result.UndoPenalty = 100;
			}
			else if (this.gen.CurrentGame == this.gen.cO)
			{
				result.CardFoundBonus = 0;
				result.TabRuleBonus = 50;
				result.UndoPenalty = 100;
			}
			else if (this.gen.CurrentGame == this.gen.cR)
			{
				result.StartPenalty = 120;
			}
			else if (this.gen.CurrentGame == this.gen.cz)
			{
				result.UndoPenalty = 100;
			}
			else if (this.gen.CurrentGame == this.gen.Da || this.gen.CurrentGame == this.gen.DB)
			{
				result.NoMovePenalty = 5;
				// CardFoundBonus is still the default 50 here, so StartPenalty becomes 50.
				result.StartPenalty = result.CardFoundBonus;
			}
			else if (this.gen.CurrentGame == this.gen.DD || this.gen.CurrentGame == this.gen.Dc)
			{
				result.TimePenaltyIntervalSecs = 0;
				result.CardFoundBonus = 0;
				result.UndoPenalty = 100;
				result.BonusCallback = new ScoreManager.BonusProvider(this.game.K().ap);
			}
			else if (this.gen.aR() || this.gen.CurrentGame == this.gen.DW || this.gen.CurrentGame == this.gen.cp || this.gen.CurrentGame == this.gen.cl)
			{
				result.UndoPenalty = 100;
				result.NoMovePenalty = 0;
			}
			else if (this.gen.CurrentGame == this.gen.Dj || this.gen.CurrentGame == this.gen.DJ || this.gen.CurrentGame == this.gen.Dk || this.gen.CurrentGame == this.gen.SkipCardCheckGameA || this.gen.CurrentGame == this.gen.SkipCardCheckGameB || this.gen.CurrentGame == this.gen.SkipCardCheckGameC || this.gen.CurrentGame == this.gen.DN || this.gen.CurrentGame == this.gen.Dn || this.gen.CurrentGame == this.gen.SkipCardCheckGameD || this.gen.CurrentGame == this.gen.SkipCardCheckGameE || this.gen.CurrentGame == this.gen.SkipCardCheckGameF || this.gen.CurrentGame == this.gen.Dp || this.gen.CurrentGame == this.gen.DQ)
			{
				result.SecondRuleType = 6;
				if (this.gen.CurrentGame == this.gen.Dj || this.gen.CurrentGame == this.gen.DJ)
				{
					// The per-card foundation bonus (50) moves to the pair bonus, and foundation
					// cards then earn nothing.
					result.TabRuleBonus = result.CardFoundBonus;
					result.CardFoundBonus = 0;
				}
			}
			else if (this.gen.CurrentGame == this.gen.Dv)
			{
				result.CardFoundBonus = 0;
				result.TabRuleBonus = 50;
				result.UndoPenalty = 100;
				result.BonusCallback = new ScoreManager.BonusProvider(this.game.K().aT);
			}
			else if (this.gen.CurrentGame == this.gen.cc)
			{
				result.CardFoundBonus = 0;
				result.TabRuleBonus = 0;
				result.UndoPenalty = 0;
				result.BonusCallback = new ScoreManager.BonusProvider(this.game.K().af);
			}
			else if (this.gen.CurrentGame == this.gen.Dw)
			{
				result.StartPenalty = 80;
			}
			return result;
		}
		
		/// <summary>
		/// Builds the rules text shown to the player from the same ScoringRules used for scoring.
		/// Each line ends with a blank line, and the final "\n\n" is trimmed.
		/// </summary>
		public string GetScoringDescription()
		{
			ScoreManager.ScoringRules rules = this.GetScoringRules();
			string empty = string.Empty;
			if (rules.BonusCallback != null)
			{
				if (this.gen.CurrentGame == this.gen.CQ || this.gen.CurrentGame == this.gen.Dq)
				{
					empty += "\n";
					empty += Localizer.D("Score_SysShoterTab");
					empty += "\n";
					empty += "\n";
				}
				else if (this.gen.CurrentGame == this.gen.CV)
				{
					empty += "\n";
					empty += Localizer.D("Score_SysEveryCardRemoved");
					// The numbers after these callback labels are fixed text, not values read from
					// the rules.
					empty += ": +50\n\n";
				}
				else if (this.gen.CurrentGame == this.gen.GameNumHalfDeck || this.gen.CurrentGame == this.gen.GameNumFullDeck || this.gen.CurrentGame == this.gen.cZ)
				{
					empty += "\n";
					empty += Localizer.D("Score_SysEveryCardRemoved");
					empty += ": +50\n\n";
				}
				else if (this.gen.CurrentGame == this.gen.DD || this.gen.CurrentGame == this.gen.Dc)
				{
					empty += "\n";
					empty += Localizer.D("Score_SysPoker");
					empty += "\n\n";
				}
				else if (this.gen.CurrentGame == this.gen.Dv)
				{
					empty += "\n";
					empty += Localizer.D("Score_SysTriPeaks");
					empty += ": +50\n\n";
				}
				else if (this.gen.CurrentGame == this.gen.cc)
				{
					empty += "\n";
					empty += Localizer.D("Score_SysClock");
					empty += ": +100\n\n";
				}
			}
			if (rules.CardFoundBonus > 0)
			{
				if (rules.StartPenalty > 0)
				{
					empty = empty + Localizer.D("Score_SysEveryNewCardFnd") + ": +" + rules.CardFoundBonus.ToString() + "\n\n";
				}
				else
				{
					empty = empty + Localizer.D("Score_SysEveryCardFnd") + ": +" + rules.CardFoundBonus.ToString() + "\n\n";
				}
			}
			if (rules.CardStockWastePenalty > 0)
			{
				empty = empty + Localizer.D("Score_SysEveryCardStockWaste") + ": -" + rules.CardStockWastePenalty.ToString() + "\n\n";
			}
			string text;
			// The word for where pairs are counted depends on which of the aKE and aKe group lists
			// exist for this game.
			if (this.gen.CurrentGameState.aKE.A() > 0 && this.gen.CurrentGameState.aKe.A() > 0)
			{
				text = Localizer.D("Score_SysTabOrFan")?.GetText();
			}
			else if (this.gen.CurrentGameState.aKE.A() > 0)
			{
				text = Localizer.D("Score_SysTab")?.GetText();
			}
			else if (this.gen.CurrentGameState.aKe.A() > 0)
			{
				text = Localizer.D("Score_SysFan")?.GetText();
			}
			else
			{
				text = Localizer.D("Score_SysTabAndOrFan")?.GetText();
			}
			if (rules.ColumnRuleType >= 0 && rules.TabRuleBonus > 0)
			{
				empty += Localizer.A("Score_SysForXInY", this.GetRuleName(rules.ColumnRuleType), text);
				empty = empty + ": +" + rules.TabRuleBonus.ToString() + "\n\n";
			}
			if (rules.SecondRuleType >= 0 && rules.SecondRuleBonus > 0)
			{
				empty += Localizer.A("Score_SysForXInY", this.GetRuleName(rules.SecondRuleType), text);
				empty = empty + ": +" + rules.SecondRuleBonus.ToString() + "\n\n";
			}
			if (rules.TimePenalty > 0 && rules.TimePenaltyIntervalSecs > 0)
			{
				if (rules.TimePenaltyIntervalSecs == 1)
				{
					empty = empty + Localizer.D("Score_SysEverySecondPlaying") + ": -" + rules.TimePenalty.ToString() + "\n\n";
				}
				else
				{
					empty = empty + Localizer.A("Score_SysEveryNSecondsPlaying", rules.TimePenaltyIntervalSecs.ToString()) + ": -" + rules.TimePenalty.ToString() + "\n\n";
				}
			}
			if (rules.UndoPenalty > 0)
			{
				// "Normal undo" wording is used only when cheat undos are penalized separately.
				if (rules.CheatUndoPenalty > 0)
				{
					empty = empty + Localizer.D("Score_SysEveryNormalUndo") + ": -" + rules.UndoPenalty.ToString() + "\n\n";
				}
				else
				{
					empty = empty + Localizer.D("Score_SysEveryUndo") + ": -" + rules.UndoPenalty.ToString() + "\n\n";
				}
			}
			if (rules.CheatUndoPenalty > 0)
			{
				empty = empty + Localizer.D("Score_SysEveryCheatUndo") + ": -" + rules.CheatUndoPenalty.ToString() + "\n\n";
			}
			if (rules.NoMovePenalty > 0)
			{
				empty = empty + Localizer.D("Score_SysEveryNoMove") + ": -" + rules.NoMovePenalty.ToString() + "\n\n";
			}
			if (empty.EndsWith("\n\n"))
			{
				empty = empty.Substring(0, empty.Length - 2);
			}
			return empty;
		}
		
		/// <summary>
		/// Returns "???" and logs for any number GetRulePoints does not handle. A missing
		/// localization key gives null, which the callers pass through.
		/// </summary>
		public string GetRuleName(int ruleType)
		{
			string result = "???";
			switch (ruleType)
			{
			case 1:
				result = Localizer.D("Score_SysRuleAlternateDown")?.GetText();
				break;
			case 2:
				result = Localizer.D("Score_SysRuleSameSuitDown")?.GetText();
				break;
			case 3:
				result = Localizer.D("Score_SysRuleSameColourDown")?.GetText();
				break;
			case 4:
				result = Localizer.D("Score_SysRuleSameSuitUpDown")?.GetText();
				break;
			case 5:
				result = Localizer.D("Score_SysRuleDiffSuitDown")?.GetText();
				break;
			case 6:
				result = Localizer.D("Score_SysRuleAnySuitDown")?.GetText();
				break;
			// Rule 21 has a different label for each game that uses it.
			case 21:
				if (this.gen.CurrentGame == this.gen.cO)
				{
					result = Localizer.D("Score_SysRuleGaps")?.GetText();
				}
				else if (this.gen.CurrentGame == this.gen.cG)
				{
					result = Localizer.D("Score_SysRuleCurdsAndWhey")?.GetText();
				}
				else if (this.gen.CurrentGame == this.gen.cg)
				{
					result = Localizer.D("Score_SysRuleCurdsAndWhey")?.GetText();
				}
				else
				{
					Common.Log.e("Unknow custom game " + this.gen.CurrentGame.ToString());
				}
				break;
			default:
				Common.Log.e("Unknow rule " + ruleType.ToString());
				break;
			}
			return result;
		}
		
		/// <summary>
		/// Returns 1 when the pair, or for rule 21 the single card, matches the rule, otherwise 0.
		/// Negative rule numbers score nothing without logging. Rules 1 to 6 need both cards. Rule
		/// 2 is the one GetRuleName labels Score_SysRuleSameSuitDown.
		/// </summary>
		public int GetRulePoints(int ruleType, bool isTableau, int column, Card card, Card nextCard)
		{
			if (ruleType < 0)
			{
				return 0;
			}
			switch (ruleType)
			{
			case 1:
				// Rule 1 needs gen.A to fail on iv and pass on iW. Rules 3, 5 and 6 differ only in
				// what they require of iv.
				if (card != null && nextCard != null && !this.gen.A(card.iv, nextCard.iv) && this.gen.A(card.iW, nextCard.iW))
				{
					return 1;
				}
				break;
			case 2:
				if (card != null && nextCard != null && card.iv == nextCard.iv && this.gen.A(card.iW, nextCard.iW))
				{
					return 1;
				}
				break;
			case 3:
				if (card != null && nextCard != null && this.gen.A(card.iv, nextCard.iv) && this.gen.A(card.iW, nextCard.iW))
				{
					return 1;
				}
				break;
			case 4:
				if (card != null && nextCard != null && card.iv == nextCard.iv && this.gen.B(card.iW, nextCard.iW))
				{
					return 1;
				}
				break;
			case 5:
				if (card != null && nextCard != null && card.iv != nextCard.iv && this.gen.A(card.iW, nextCard.iW))
				{
					return 1;
				}
				break;
			case 6:
				if (card != null && nextCard != null && this.gen.A(card.iW, nextCard.iW))
				{
					return 1;
				}
				break;
			case 21:
				if (this.gen.CurrentGame == this.gen.CV)
				{
					return 0;
				}
				if (this.gen.CurrentGame == this.gen.cO)
				{
					// For cO, only single tableau cards count. Columns form rows of 13 starting at
					// 0, 13, 26 and 39. A card at column 15 (row start 13) scores only if columns
					// 13, 14 and 15 share the row's first iv and have iW of 2, 3 and 4.
					if (isTableau && card != null && nextCard == null)
					{
						int start;
						if (column >= 39)
						{
							start = 39;
						}
						else if (column >= 26)
						{
							start = 26;
						}
						else if (column >= 13)
						{
							start = 13;
						}
						else
						{
							start = 0;
						}
						bool flag = true;
						for (int i = start; i <= column; i++)
						{
							Card first = this.gen.CurrentGameState.aKE.a(i).A(0, true);
							Card rowFirst = this.gen.CurrentGameState.aKE.a(start).A(0, true);
							if (first == null || rowFirst == null || first.iv != rowFirst.iv || (int)first.iW != i - start + 2)
							{
								flag = false;
							}
						}
						if (flag)
						{
							return 1;
						}
					}
				}
				else if (this.gen.CurrentGame == this.gen.cG || this.gen.CurrentGame == this.gen.cg)
				{
					// For cG and cg, a pair scores if the iW values are equal, or if the iv values
					// are equal and gen.A passes on iW.
					if (card != null && nextCard != null)
					{
						if (card.iW == nextCard.iW)
						{
							return 1;
						}
						if (card.iv == nextCard.iv && this.gen.A(card.iW, nextCard.iW))
						{
							return 1;
						}
					}
				}
				else
				{
					if (this.gen.CurrentGame == this.gen.Dv)
					{
						return 0;
					}
					Common.Log.e("Unknow custom game " + this.gen.CurrentGame.ToString());
				}
				break;
			default:
				Common.Log.e("Unknow rule " + ruleType.ToString());
				break;
			}
			return 0;
		}
		
		/// <summary>
		/// Returns the player's highest-scoring entry in the current set for this game, or null.
		/// Entries with zero points never qualify. Ties keep the earlier entry, which after the
		/// sort is the faster one. FacebookId is written into the stored entry itself.
		/// </summary>
		public HighScoreTable.ScoreEntry GetBestScore()
		{
			if (!this.game.a(false).afZ)
			{
				Common.Log.e("User not loaded.");
				return null;
			}
			this.LoadScoreFile();
			if (this.scores.Count <= 0)
			{
				return null;
			}
			int num = 0;
			int num2 = -1;
			uint num3 = this.GetSetNum(false);
			for (int i = 0; i < this.scores.Count; i++)
			{
				HighScoreTable.ScoreEntry entry = this.scores[i];
				if (entry.SetNumber == num3)
				{
					if (StringUtil.A(entry.Name, this.game.a(false).A(true)) && StringUtil.A(entry.CountryCode, this.game.a(false).afX) && FieldRefExtensions.A(entry) > num)
					{
						num2 = i;
						num = FieldRefExtensions.A(entry);
					}
				}
				else
				{
					Common.Log.e(string.Format("Score set num {0} != {1}.", entry.SetNumber, num3));
				}
			}
			if (num2 < 0)
			{
				return null;
			}
			this.scores[num2].FacebookId = this.GetUserId();
			return this.scores[num2];
		}
		
		/// <summary>
		/// The player's country as the scores store it: an empty code or one starting with '?'
		/// is stored as "US".
		/// </summary>
		private string GetStoredCountryCode()
		{
			// AddGameScore stores this value and GetBestScoreByDate matches against it. Most other
			// lookups compare the raw afX, so entries saved with "US" match them only when afX is
			// already "US".
			string country = this.game.a(false).afX;
			if (StringUtil.A(country) || country[0] == '?')
			{
				return "US";
			}
			return country;
		}

		/// <summary>
		/// Picks the player's entry with the latest date, not the highest points, no earlier than
		/// CalendarDate.G().a(-2). A later date must be strictly greater, so on a shared date the
		/// first entry in sort order, the best one, is kept.
		/// </summary>
		public HighScoreTable.ScoreEntry GetBestScoreByDate()
		{
			if (!this.game.a(false).afZ)
			{
				Common.Log.e("User not loaded.");
				return null;
			}
			this.LoadScoreFile();
			if (this.scores.Count <= 0)
			{
				return null;
			}
			int num = -1;
			CalendarDate value = default(CalendarDate);
			CalendarDate minDate = CalendarDate.G().a(-2);
			uint num2 = this.GetSetNum(false);
			string country = this.GetStoredCountryCode();
			for (int i = 0; i < this.scores.Count; i++)
			{
				HighScoreTable.ScoreEntry entry = this.scores[i];
				if (entry.SetNumber == num2)
				{
					if (StringUtil.A(entry.Name, this.game.a(false).A(true)) && StringUtil.A(entry.CountryCode, country) && entry.Date > value && entry.Date >= minDate)
					{
						num = i;
						value = entry.Date;
					}
				}
				else
				{
					Common.Log.e(string.Format("Score set num {0} != {1}.", entry.SetNumber, num2));
				}
			}
			if (num < 0)
			{
				return null;
			}
			this.scores[num].FacebookId = this.GetUserId();
			return this.scores[num];
		}
		
		public HighScoreTable.ScoreEntry GetBestScoreInRange(HighScoreTable.Range range)
		{
			if (!this.game.a(false).afZ)
			{
				Common.Log.e("User not loaded.");
				return null;
			}
			this.LoadScoreFile();
			if (this.scores.Count <= 0)
			{
				return null;
			}
			// Narrows to the current speed and range first. The search below then runs over
			// filteredScores, and the index it returns refers to that list.
			if (!this.FilterScoresByRange(range, true, this.game.b(false).GameSpeed, false))
			{
				return null;
			}
			int num = 0;
			int num2 = -1;
			uint num3 = this.GetSetNum(false);
			for (int i = 0; i < this.filteredScores.Count; i++)
			{
				HighScoreTable.ScoreEntry entry = this.filteredScores[i];
				if (entry.SetNumber == num3)
				{
					if (StringUtil.A(entry.Name, this.game.a(false).A(true)) && StringUtil.A(entry.CountryCode, this.game.a(false).afX) && FieldRefExtensions.A(entry) > num)
					{
						num2 = i;
						num = FieldRefExtensions.A(entry);
					}
				}
				else
				{
					Common.Log.e(string.Format("Score set num {0} != {1}.", entry.SetNumber, num3));
				}
			}
			if (num2 < 0)
			{
				return null;
			}
			this.filteredScores[num2].FacebookId = this.GetUserId();
			return this.filteredScores[num2];
		}
		
		public HighScoreTable.ScoreEntry a(HighScoreTable.Range range) => this.GetBestLocalScore(range);
		
		/// <summary>
		/// Like GetBestScore, but restricted to the given date range and skipping marked entries.
		/// This leaves out the entry AddGameScore has just added, so the result is the best earlier
		/// score.
		/// </summary>
		public HighScoreTable.ScoreEntry GetBestLocalScore(HighScoreTable.Range range)
		{
			if (!this.game.a(false).afZ)
			{
				Common.Log.e("User not loaded.");
				return null;
			}
			this.LoadScoreFile();
			if (this.scores.Count <= 0)
			{
				return null;
			}
			int num = 0;
			int num2 = -1;
			int num3 = 0;
			uint num4 = this.GetSetNum(false);
			CalendarDate today = CalendarDate.G();
			for (int i = 0; i < this.scores.Count; i++)
			{
				HighScoreTable.ScoreEntry entry = this.scores[i];
				if (entry.SetNumber == num4)
				{
					if (StringUtil.A(entry.Name, this.game.a(false).A(true)) && StringUtil.A(entry.CountryCode, this.game.a(false).afX) && FieldRefExtensions.A(entry) > num)
					{
						if (num3 < 1)
						{
							num3 = 1;
						}
						if (FieldRefExtensions.c(entry) == 0)
						{
							if (num3 < 2)
							{
								num3 = 2;
							}
							bool flag;
							bool flag2;
							bool flag3;
							bool flag4;
							HighScoreTable.CompareDates(ref today, ref entry.Date, out flag, out flag2, out flag3, out flag4);
							if ((int)range == 0 || (range == HighScoreTable.Range.Year & flag4) || (range == HighScoreTable.Range.Month & flag3) || (range == HighScoreTable.Range.Week & flag2) || (range == HighScoreTable.Range.Day & flag))
							{
								if (num3 < 3)
								{
									num3 = 3;
								}
								num2 = i;
								num = FieldRefExtensions.A(entry);
							}
						}
					}
				}
				else
				{
					Common.Log.e(string.Format("Score set num {0} != {1}.", entry.SetNumber, num4));
				}
			}
			if (num2 < 0)
			{
				return null;
			}
			this.scores[num2].FacebookId = this.GetUserId();
			return this.scores[num2];
		}
		
		/// <summary>
		/// Null unless L().b() holds, in which case the id comes from L().c().
		/// </summary>
		public string GetUserId()
		{
			if (this.game.bvp(false).L().b())
			{
				return this.game.bvp(false).L().c();
			}
			return null;
		}
		
		public void ClearFilteredScores()
		{
			this.filteredScores.Clear();
		}
		
		/// <summary>
		/// Submits the most recent qualifying entry, not necessarily the highest.
		/// </summary>
		public void SubmitBestScore()
		{
			this.SubmitScore(this.GetBestScoreByDate());
		}
		
		/// <summary>
		/// Checks run in order: null, ValidateScore, seeded start, zero points. The seeded-start
		/// case opens a dialog whose answer reaches HandleGameReset, and it returns false without
		/// submitting.
		/// </summary>
		public bool SubmitScore(HighScoreTable.ScoreEntry score)
		{
			this.submittingScore = score;
			if (score == null)
			{
				Common.Log.e("Internal Error (no ss)");
				this.window.A((LocalizedText)null, Localizer.D("Common_InternalError"));
				return false;
			}
			if (!HighScoreTable.ValidateScore(ref score, false))
			{
				Common.Log.e("Internal Error (invalid ss)");
				this.window.A((LocalizedText)null, Localizer.D("Common_InternalError"));
				return false;
			}
			if (FieldRefExtensions.C(score) != 0)
			{
				this.window.b((string)null, Localizer.D("Score_InternetGameNumberMessage")?.GetText(), new WindowInput.DialogCallback(this.HandleGameReset));
				return false;
			}
			if (FieldRefExtensions.A(score) == 0)
			{
				Common.Log.e("Internal Error (s 0)");
				this.window.A((LocalizedText)null, Localizer.D("Common_InternalError"));
				return false;
			}
			// The table writes the returned minimum online score straight into the options through
			// the out argument.
			HighScoreTable.SubmitResult submitResult = this.scoreTable.SubmitScore(this.GetScoreSource(), 100, 710, this.GetSetNum(false), score, new HighScoreTable.ScoreProgressCallback(this.HandleSubmitProgress), this.window, out this.game.B(false).F().MiscOptions.InternetMinHighScore);
			if (submitResult == HighScoreTable.SubmitResult.AddedNew)
			{
				this.game.O().RecordScoreSubmitted(this.game.K().BL(), FieldRefExtensions.A(score));
				this.game.bvp(false).D().A(true);
			}
			if (submitResult == HighScoreTable.SubmitResult.OldVersion)
			{
				// Clearing the last version-check date lets the next check run.
				this.game.F().aEW.aeJ.LastVersionCheckDate = default(CalendarDate);
			}
			// Relies on the enum order. Any result before AddedNew, and OldVersion, counts as
			// failure.
			if (submitResult < HighScoreTable.SubmitResult.AddedNew || submitResult == HighScoreTable.SubmitResult.OldVersion)
			{
				Common.Log.e("Problem submitting score [" + submitResult.ToString() + "].");
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// A query call returns window state without showing anything. Other calls show an error or
		/// normal message, plus a progress value if one is given.
		/// </summary>
		private bool HandleSubmitProgress(bool query, bool isError, string title, string message, double? progress)
		{
			if (query)
			{
				return this.window != null && this.window.n() && !this.window.af();
			}
			if (isError)
			{
				this.window.C(title, message);
			}
			else
			{
				this.window.a(title, message);
			}
			if (progress.HasValue)
			{
				this.window.A(progress.Value);
			}
			return true;
		}
		
		public int GetScoreCount()
		{
			if (this.scoreTable == null || !this.scoreTable.IsSetUp())
			{
				return 0;
			}
			return this.scoreTable.ScoreCount();
		}
		
		public List<HighScoreTable.ScoreEntry> GetScoreList()
		{
			if (this.scoreTable == null || !this.scoreTable.IsSetUp())
			{
				return null;
			}
			return this.scoreTable.GetScores(false);
		}
		
		public void ReleaseScores()
		{
			this.CloseScoreTable();
			this.ClearFilteredScores();
		}
		
		public HighScoreTable.ScoreCategory GetScoreSource()
		{
			return HighScoreTable.ScoreCategory.Yearly;
		}
		
		/// <summary>
		/// Reads the game code as a base-36 number, least significant character first: A to Z are 0
		/// to 25 and 0 to 9 are 26 to 35. Unless baseOnly is true, it adds 1 plus 2000000 times
		/// GameSpeed. For example, "BA" gives 1 + 0 × 36 = 1, and at speed 1 that becomes 2000002.
		/// </summary>
		public uint GetSetNum(bool baseOnly = false)
		{
			uint num = uint.MaxValue;
			uint num2 = 0u;
			string text = this.game.K().Bl();
			if (text == null || StringUtil.A(text))
			{
				return 0u;
			}
			int num3 = text.Length;
			for (int i = 0; i < num3; i++)
			{
				char c = text[i];
				// When StringUtil.A(text, "CRQU") holds, the fourth character is read as '2'
				// instead.
				if (i == 3 && StringUtil.A(text, "CRQU"))
				{
					c = '2';
				}
				char c2 = '\0';
				// Any other character logs and counts as digit 0.
				if (c >= 'A' && c <= 'Z')
				{
					c2 = (char)(c - 'A');
				}
				else if (c >= '0' && c <= '9')
				{
					c2 = (char)(c - '0' + '\u001a');
				}
				else
				{
					Common.Log.e(string.Concat(new string[]
					{
						"Unexpected char ",
						c.ToString(),
						" in gameCode <",
						text,
						">"
					}));
				}
				// 36 raised to the power i, built by repeated multiplication. Long codes overflow
				// uint silently.
				uint num4 = 1u;
				if (i > 0)
				{
					for (int j = 0; j < i; j++)
					{
						num4 *= 36u;
					}
				}
				num2 += num4 * (uint)c2;
			}
			if (!baseOnly)
			{
				num2 += 1u;
				num2 += (uint)(2000000 * this.game.b(false).GameSpeed);
			}
			// Only logs. The value is still returned.
			if (num2 >= num)
			{
				Common.Log.e("Set num too long in gameCode <" + text + ">");
			}
			return num2;
		}
		
		/// <summary>
		/// Resets the table before setting it up for the current set number and range. The 100 and
		/// 60 passed here match MaxScores and RefreshIntervalSecs.
		/// </summary>
		private bool SetupScoreTable()
		{
			if (this.scoreTable == null)
			{
				Common.Log.h(null);
				return false;
			}
			this.scoreTable.Reset();
			if (!this.scoreTable.Setup(this.GetScoreSource(), 710, 100, 710, 100, this.GetSetNum(false), this.game.b(false).Scores.Range, null, this.game.b(false).Scores.UpdateAutomatically, 60u))
			{
				Common.Log.e("Setup failed");
				return false;
			}
			return true;
		}
		
		public bool IsScoreTableReady()
		{
			return this.scoreTable != null && this.scoreTable.IsSetUp() && this.scoreTable.IsUpdating();
		}
		
		/// <summary>
		/// Sets up the table on first use, then refreshes it for the current set. It returns 0 when
		/// setup fails.
		/// </summary>
		public sbyte LoadScores()
		{
			if (this.scoreTable == null)
			{
				Common.Log.h(null);
				return 0;
			}
			if (!this.scoreTable.IsSetUp() && !this.SetupScoreTable())
			{
				return 0;
			}
			return this.scoreTable.Refresh(this.GetSetNum(false), false);
		}
		
		/// <summary>
		/// Downloads only when the table is set up or can be set up now.
		/// </summary>
		public bool SyncScores()
		{
			if (this.scoreTable == null)
			{
				Common.Log.h(null);
				return false;
			}
			return (this.scoreTable.IsSetUp() || this.SetupScoreTable()) && this.scoreTable.StartDownload();
		}
		
		/// <summary>
		/// Polls the running download and shows its message or an old-version notice.
		/// </summary>
		public sbyte ReadScoreTable()
		{
			if (this.scoreTable == null || !this.scoreTable.IsSetUp())
			{
				Common.Log.e("Class not setup.");
				return 0;
			}
			DataDownloader.DownloadState state;
			string message;
			bool flag;
			sbyte result = this.scoreTable.PollDownload(this.GetSetNum(false), out state, out message, out flag);
			if (flag)
			{
				this.game.bvp(false).D().A(Localizer.D("Scores_OldVersionNormal")?.GetText(), false);
			}
			else if (StringUtil.a(message))
			{
				this.game.bvp(false).D().A(message, state == DataDownloader.DownloadState.Failed);
			}
			// A result of 1 means new entries arrived. Each one gets b set to -1, outside the 0 or
			// 1 AddGameScore stores, and C and the mark cleared, so online entries never trigger
			// the seeded-start dialog or a highlight.
			if (result == 1)
			{
				for (int i = 0; i < this.scoreTable.ScoreCount(); i++)
				{
					HighScoreTable.ScoreEntry entry = this.scoreTable.GetScore(i);
					if (entry != null)
					{
						FieldRefExtensions.b(entry) = -1;
						FieldRefExtensions.C(entry) = 0;
						FieldRefExtensions.c(entry) = 0;
					}
				}
			}
			return result;
		}
		
		/// <summary>
		/// Goes through every range by temporarily changing the saved option, deleting each range's
		/// saved file, then restoring the player's range.
		/// </summary>
		public void SetupAllRanges()
		{
			this.CloseScoreTable();
			if (this.scoreTable == null)
			{
				Common.Log.e("No class.");
				return;
			}
			HighScoreTable.Range range = this.game.b(false).Scores.Range;
			for (int i = 0; i < this.scoreTable.RangeCount; i++)
			{
				this.game.b(false).Scores.Range = (HighScoreTable.Range)i;
				this.scoreTable.Reset();
				if (this.SetupScoreTable())
				{
					this.scoreTable.DeleteSavedFile();
					this.scoreTable.Reset();
				}
			}
			this.game.b(false).Scores.Range = range;
		}
		
		public bool DeleteScore(HighScoreTable.ScoreEntry score)
		{
			if (this.scoreTable == null || !this.scoreTable.IsSetUp())
			{
				Common.Log.e("No scores main");
				return false;
			}
			return this.scoreTable.DeleteScore(100, 710, score);
		}
		
		/// <summary>
		/// Safe to call repeatedly. It only resets a table that is set up.
		/// </summary>
		public void CloseScoreTable()
		{
			if (this.scoreTable != null && this.scoreTable.IsSetUp())
			{
				this.scoreTable.Reset();
			}
		}
		
		/// <summary>
		/// Serialized by game.Bz.akU. Version must equal 7.1f for LoadScoreFile and RenamePlayer to
		/// accept the file.
		/// </summary>
		private class LocalScoresFileData
		{
			public float Version;
			
			public string GameName;
			
			public ScoreManager.LocalScoresFileDataLine[] Lines;
		}
		
		private class LocalScoresFileDataLine
		{
			public int Points;
			
			public int GameTimeDeciSecs;
			
			public uint ShuffleSeed;
			
			public sbyte Submitted;
			
			public sbyte SeededStart;
			
			public sbyte SpeedLevel;
			
			public CalendarDate Date;
			
			/// <summary>
			/// Holds the entry's UserId.
			/// </summary>
			public ushort FileHelper;
			
			public string PlayerName;
			
			public string CountryCode;
			
			public uint SetNum;
			
			/// <summary>
			/// Requires positive points and time, 0 or 1 for both flags, a non-negative speed, a
			/// valid date, a nonzero user id, a name of 1 to 32 characters, a country of 1 to 3
			/// characters and a nonzero set number.
			/// </summary>
			public bool IsValid()
			{
				if (this.Points <= 0)
				{
					return false;
				}
				if (this.GameTimeDeciSecs <= 0)
				{
					return false;
				}
				if (this.ShuffleSeed < 0u)
				{
					return false;
				}
				if (this.Submitted < 0 || this.Submitted > 1)
				{
					return false;
				}
				if (this.SeededStart < 0 || this.SeededStart > 1)
				{
					return false;
				}
				if (this.SpeedLevel < 0)
				{
					return false;
				}
				if (!this.Date.A(0, false))
				{
					return false;
				}
				if (this.FileHelper == 0)
				{
					return false;
				}
				if (StringUtil.A(this.PlayerName) || this.PlayerName.Length > 32)
				{
					return false;
				}
				if (StringUtil.A(this.CountryCode) || this.CountryCode.Length > 3)
				{
					return false;
				}
				return this.SetNum != 0u;
			}
		}
	}
}

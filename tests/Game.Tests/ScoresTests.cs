using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Text.RegularExpressions;
using App.Menus;
using App.Options;
using App.Pictures;
using Common;
using Solitaire.Core;
using Tutorials;
using Xunit;

namespace Game.Tests {
	[Collection("Game")]
	public class ScoresTests {
		private readonly GameFixture fixture;

		public ScoresTests(GameFixture fixture) {
			this.fixture = fixture;
		}

		private GameSession Session => fixture.Session;

		/// <summary>
		/// Ends the current game as won with this score and time, the way GenClass.CheckWin does.
		/// </summary>
		private void FinishGame(int score, int deciSecs, bool tutorial = false) {
			GenClass.GameState state = Session.K().CurrentGameState;
			state.aKb.AddedToStats = 0;
			state.aKb.TutorialGame = tutorial;
			Session.B(false).F().GameScore = score;
			Session.B(false).F().GameTimeDeciSecs = deciSecs;
			Session.n().RecordGame(true, false, score);
			state.aKb.TutorialGame = false;
			state.aKb.AddedToStats = 0;
		}

		private void AbandonGame(int moves) {
			GenClass.GameState state = Session.K().CurrentGameState;
			state.aKb.AddedToStats = 0;
			state.aKb.NumPlays = moves;
			Session.n().RecordGame(false, true);
			state.aKb.NumPlays = 0;
			state.aKb.AddedToStats = 0;
		}

		[Fact]
		public void FinishedGameAddsItsScoreSortedAndPruned() {
			ScoreManager scores = Session.N();
			for (int i = 1; i <= 101; i++) {
				FinishGame(i * 10, 100);
			}
			scores.LoadScoreFile();
			Assert.Equal(ScoreManager.MaxScores, scores.scores.Count);
			Assert.Equal(1010, scores.scores[0].Score);
			Assert.Equal(20, scores.scores[99].Score);
			Assert.Equal(1010, scores.GetLastAddedScore().Score);
		}

		[Theory]
		[InlineData(true, 100)]
		[InlineData(false, 0)]
		public void TutorialOrTimelessGameAddsNoScore(bool tutorial, int deciSecs) {
			FinishGame(777, deciSecs, tutorial);
			Assert.Null(Session.N().GetLastAddedScore(false));
		}
	
		/// <summary>Played and won today, as the statistics page shows them.</summary>
		private int[] Today() {
			Match today = Regex.Match(Session.bvp().Scores().GetStatisticsText(Session.K().CurrentGame), "Today: played (\\d+), won (\\d+)");
			return new int[] { int.Parse(today.Groups[1].Value), int.Parse(today.Groups[2].Value) };
		}

		[Fact]
		public void DailyStatsTallyWinsAndLosses() {
			int[] before = Today();
			FinishGame(300, 100);
			AbandonGame(8);
			AbandonGame(2);
			Assert.Equal(new int[] { before[0] + 2, before[1] + 1 }, Today());
		}

		[Fact]
		public void AwardReachesBronzeAndIsSavedAndLoadedBack() {
			AwardManager awards = (AwardManager)typeof(cY).GetField("awards", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Session.bvp().Deck());
			CacheKey mystical = new CacheKey("Myst");
			Assert.Equal(AwardManager.Level.Unlocked, awards.GetTaskById(mystical).Level2);
			FinishGame(2222, 100);
			Assert.Equal(AwardManager.Level.Bronze, awards.GetTaskById(mystical).Level2);
			Session.ad();
			object tracker = typeof(GameSession).GetMethod("O", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Session, null);
			tracker.GetType().GetField("_fileData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(tracker, null);
			Session.U();
			Assert.Equal(AwardManager.Level.Bronze, awards.GetTaskById(mystical).Level2);
		}
	
		/// <summary>
		/// Points the score client at a free loopback port and, unless serverMax is 0, starts the
		/// stand-in score server there.
		/// </summary>
		private ScoreServer.Server StartServer(int serverMax) {
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Environment.SetEnvironmentVariable("SOLITAIRE_SCORE_SERVER", "http://127.0.0.1:" + port + "/");
			Session.N().CloseScoreTable();
			ScoreServer.Server server = new ScoreServer.Server(port, serverMax, 0);
			if (serverMax > 0) {
				server.Start();
			}
			return server;
		}

		/// <summary>Collects the world list download, waiting up to tries x 50 ms.</summary>
		private sbyte Poll(int tries) {
			sbyte result = 0;
			for (int i = 0; i < tries && result == 0; i++) {
				Thread.Sleep(50);
				result = Session.N().ReadScoreTable();
			}
			return result;
		}

		/// <summary>Downloads the world list as the scores page does; the poll's result.</summary>
		private sbyte Download() {
			Assert.True(Session.N().SyncScores());
			return Poll(200);
		}

		/// <summary>
		/// A won game's score, the best of the day, submitted with the game-over page's Yes, is in the
		/// world list.
		/// </summary>
		[Fact]
		public void SubmittedScoreIsInTheDownloadedWorldList() {
			using (StartServer(100)) {
				FinishGame(9876, 150);
				int errors = GameFixture.ErrorCount();
				Session.bvp().Display().OnRestartDialogClosed(WindowInput.DialogChoice.Yes);
				fixture.Frames(2);
				Assert.Equal(errors, GameFixture.ErrorCount());
				Session.D(false).ak();
				Assert.Equal(1, Download());
				Assert.Contains(Session.N().GetScoreList(), e => e.Score == 9876 && e.Name == Session.a(false).A(true));
			}
		}

		[Fact]
		public void TooLowScoreGivesTheWorldMinimum() {
			using (StartServer(1)) {
				FinishGame(5000, 150);
				Assert.True(Session.N().SubmitScore(Session.N().GetLastAddedScore()));
				FinishGame(4000, 150);
				Assert.False(Session.N().SubmitScore(Session.N().GetLastAddedScore()));
				Session.D(false).ak();
				Assert.Equal(5000, Session.B(false).F().MiscOptions.InternetMinHighScore);
			}
		}

		[Fact]
		public void UnreachableServerLeavesLocalScoresIntact() {
			using (StartServer(0)) {
				FinishGame(6543, 150);
				List<int> local = Session.N().scores.ConvertAll(e => e.Score);
				Assert.False(Session.N().SubmitScore(Session.N().GetLastAddedScore()));
				Session.D(false).ak();
				Assert.Equal(-1, Download());
				Session.N().LoadScoreFile();
				Assert.Equal(local, Session.N().scores.ConvertAll(e => e.Score));
			}
		}
	
		[Fact]
		public void AnEmptyWorldListEndsTheDownloadingStatus() {
			using (StartServer(100)) {
				Session.D(false).A(App.Options.MainMenuScreen.StateScores, null);
				App.Menus.cj page = Session.bvp().scoresPage;
				page.A(true);
				Assert.Equal("Downloading scores...", page.StatusLabel.Text);
				for (int i = 0; i < 200 && page.StatusLabel.Text != ""; i++) {
					Thread.Sleep(50);
					fixture.Frames(1);
				}
				Assert.Equal("", page.StatusLabel.Text);
				Assert.Equal("No scores yet.", page.ScoresText.Text);
				Session.D(false).A((sbyte)-1);
			}
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void UpdateWorldScoresOptionDecidesTheDownloadWhenTheListShows(bool update) {
			Session.b(false).Scores.Which = UserOptionsManager.ScoresWhich.World;
			Session.b(false).Scores.UpdateAutomatically = update;
			using (StartServer(100)) {
				Session.D(false).A(App.Options.MainMenuScreen.StateScores, null);
				Assert.Equal(update ? 1 : 0, Poll(update ? 200 : 20));
				Session.D(false).A((sbyte)-1);
			}
		}
	}
}

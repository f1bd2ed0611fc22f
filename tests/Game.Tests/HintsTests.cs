using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using CardsCore;
using Common;
using Solitaire.Core;
using Tutorials;
using Xunit;

namespace Game.Tests {
	/// <summary>
	/// Hints (the tutorial planner's moves), the tutorial files and the recorded
	/// tutorial videos, through the running program.
	/// </summary>
	[Collection("Game")]
	public class HintsTests {
		private readonly GameFixture fixture;
		private GameSession Session => fixture.Session;

		/// <summary>The piles of Klondike deal 7 after the 40 moves of KLON.rec (tests/RecMaker).</summary>
		private const string RecordedEndState = "400:11C- 4S- 5H- 10H- 9C- 12H- 8C- 9S- |500:11H+ 3S+ 2S+ 9D+ 3D+ 6D+ 7C+ 7D+ |10:1H+ 2H+ |11:1D+ |12:1C+ 2C+ 3C+ 4C+ |13:|200:8D+ 7S+ 6H+ 5C+ 4H+ |201:13S+ 12D+ 11S+ 10D+ |202:13H+ 12C+ |203:13D+ 12S+ |204:2D- 10S- 13C- 6S- 7H+ 6C+ 5D+ |205:8S- 10C+ 9H+ |206:1S- 3H- 11D- 4D- 8H- 5S+ |";

		public HintsTests(GameFixture fixture) {
			this.fixture = fixture;
		}

		[Fact]
		public void HintsOfASeededDealAreItsLegalMoves() {
			Deal("KLON", 7u);
			List<string> hints = new List<string>();
			foreach (TutorialPlanner.MoveHint hint in Hints()) {
				hints.Add(Name(hint.FromCard) + ">" + Name(hint.ToCard));
			}
			hints.Sort();
			// The deal's tableau tops are 8D, 3C, 5C, 6C, 7H, 4H, 2C: these are its only moves.
			Assert.Equal(new[] { "3C>4H", "4H>5C", "6C>7H" }, hints);
			// The hint leaves a normal game normal: it is saved, scored and counted.
			Assert.True(Session.K().bo());
			EndGame();
		}

		/// <summary>
		/// Each tutorial file loads, and the first moves it hints in a deal are moves the game's
		/// rules make.
		/// </summary>
		[Theory]
		[InlineData("MOCA")] [InlineData("NUTE")] [InlineData("ACCO")] [InlineData("AGBE")] [InlineData("AGSO")] [InlineData("ALTE")]
		[InlineData("BADO")] [InlineData("CAIS")] [InlineData("FOTH")] [InlineData("GIZA")] [InlineData("LBLU")] [InlineData("MART")]
		public void TutorialFileHintsAreMovesTheRulesMake(string code) {
			Deal(code, 5u);
			GenClass gen = Session.K();
			Assert.True(Session.m().HasSteps());
			Assert.NotEmpty(Hints());
			for (int move = 0; move < 3; move++) {
				TutorialPlanner.MoveHint hint = Hints().Find(h => h.FromGroup != null);
				if (hint == null) {
					break;
				}
				CardGroup to = hint.ToGroup;
				Card card = hint.FromCard;
				gen.FH = (short)hint.FromGroup.Info.UserData1;
				gen.Fh = (short)hint.FromPos;
				Assert.True(gen.Fc.aKI(0, true, 0), code + ": pick up " + Name(card));
				gen.FH = (short)to.Info.UserData1;
				gen.Fh = (short)(to.f() - 1);
				Assert.True(gen.Fc.aKI(0, false, 0), code + ": drop " + Name(card) + " on " + Name(hint.ToCard));
				Settle();
			}
			EndGame();
		}

		[Fact]
		public void AFirstGameOffersTheTutorialAndTheModeChoiceLeadsOn() {
			GenClass gen = Session.K();
			int game = gen.FindGame("TWEN", true);
			gen.SelectGame(game);
			Session.B(false).F().GameOptions.NumPlays = 0u;
			Session.bvp().PageCache().StartGameSession(false, 3u, true, game);
			fixture.Frames(5);
			Assert.Equal(TutorialManager.TutorialState.ShowingIntro, Session.M().State);
			Session.M().HandleButton(0);
			Settle();
			Assert.NotEmpty(Hints());
			Session.m().ShowWon();
			Assert.Equal(TutorialManager.TutorialState.ChoosingMode, Session.M().State);
			Session.M().HandleButton(2);
			fixture.Frames(2);
			Assert.False(Session.M().IsActive());
			Assert.Equal(GameSession.GameState.MainMenu, Session.GetState());
		}

		[Fact]
		public void RulesOfAPickedGameComeFromTheLanguageFile() {
			GenClass gen = Session.K();
			gen.SelectGame(gen.FindGame("GIZA", true));
			App.Menus.HelpScreen help = Session.bvp().Options();
			help.BuildRulesText();
			string text = (string)typeof(App.Menus.HelpScreen).GetField("rulesText", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(help);
			string pairs = Localizer.D("Rules_GIZA_Text0").GetText();
			Assert.NotEqual("Rules_GIZA_Text0", pairs);
			Assert.Contains(pairs, text);
			Assert.Contains(Localizer.D("Help_Object").GetText(), text);
			gen.SelectGame(gen.FindGame("KLON", true));
		}

		[Fact]
		public void RecordingIsValidatedAndATruncatedOneRefused() {
			ReplayPlayer player = Session.R();
			string path = player.GetRecordingFilePath("KLON", ReplayPlayer.GameSource.Normal, 0, true);
			string code;
			Assert.True(player.ValidateFile(path, out code));
			Assert.Equal("KLON", code);
			byte[] bytes = File.ReadAllBytes(path);
			string truncated = Path.Combine(fixture.DataFolder, "KLON.rec");
			File.WriteAllBytes(truncated, bytes[..^3]);
			Assert.False(player.ValidateFile(truncated, out code));
			Assert.False(player.LoadRecording(truncated));
		}

		[Fact]
		public void ReplayOfTheRecordingReachesItsEndState() {
			SavedGameList videos = new SavedGameList(Session);
			Assert.True(videos.Populate(ReplayPlayer.GameSource.Normal, false));
			ReplayPlayer player = Session.R();
			Assert.True(player.Setup(videos.EntryAt(0), ReplayPlayer.PlaybackOrigin.FromSave, null));
			player.SetSpeed(4);
			fixture.Frames(20);
			Assert.True(player.TogglePause());
			int paused = player.GetAnimIndex();
			fixture.Frames(20);
			Assert.Equal(paused, player.GetAnimIndex());
			player.TogglePause();
			for (int n = 0; n < 5000 && player.GetPlayState() == 1; n++) {
				fixture.Frames(1);
			}
			Assert.Equal(RecordedEndState, Piles(Session.K().CurrentGameState));
			// Seeking back restarts the deal; seeking to the end plays it through again.
			player.SkipAnim(-1);
			Assert.NotEqual(RecordedEndState, Piles(Session.K().CurrentGameState));
			player.SkipAnim(4, 20);
			fixture.Frames(20);
			Assert.Equal(RecordedEndState, Piles(Session.K().CurrentGameState));
			EndGame();
		}

		/// <summary>Deals a game with a seed and shows its hints, as the hint key does.</summary>
		private void Deal(string code, uint seed) {
			GenClass gen = Session.K();
			int game = gen.FindGame(code, true);
			gen.SelectGame(game);
			Session.B(false).F().GameOptions.NumPlays = 0u;
			Session.bvp().PageCache().StartGameSession(false, seed, true, game);
			gen.bq();
			Settle();
		}

		private void Settle() {
			fixture.FramesWhile(() => Session.Q().d() || Session.K().Br() || Session.M().State != TutorialManager.TutorialState.Completed, 1000);
		}

		private void EndGame() {
			Session.L().ReturnToMenu(GameMenu.GameEventKind.ExitNotTutorial);
			fixture.Frames(2);
			Assert.Equal(GameSession.GameState.MainMenu, Session.GetState());
		}

		private List<TutorialPlanner.MoveHint> Hints() {
			FieldInfo field = typeof(TutorialPlanner).GetField("moves", BindingFlags.NonPublic | BindingFlags.Instance);
			return new List<TutorialPlanner.MoveHint>((List<TutorialPlanner.MoveHint>)field.GetValue(Session.m()));
		}

		private static string Name(Card card) {
			return card == null ? "-" : (int)card.iW + "HSDC".Substring((int)card.iv, 1);
		}

		/// <summary>Each pile's cards, bottom to top (rank, suit, + face up), as RecMaker writes them.</summary>
		private static string Piles(GenClass.GameState state) {
			StringBuilder s = new StringBuilder();
			List<CardGroup> piles = new List<CardGroup> { state.aKC, state.aKc };
			foreach (CardGroupList list in new[] { state.aKd, state.aKE, state.aKF, state.aKe, state.aKD }) {
				foreach (CardGroup g in list) {
					piles.Add(g);
				}
			}
			foreach (CardGroup g in piles) {
				s.Append(g.Info.UserData1).Append(':');
				for (int i = 0; i < g.f(); i++) {
					s.Append(Name(g.A(i))).Append(g.A(i).iX ? "+ " : "- ");
				}
				s.Append('|');
			}
			return s.ToString();
		}
	}
}

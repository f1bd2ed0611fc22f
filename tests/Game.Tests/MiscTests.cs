using System.Reflection;
using App.Options;
using App.Pictures;
using CardsCore;
using Common;
using Solitaire.Core;
using Tutorials;
using Xunit;

namespace Game.Tests {
	/// <summary>
	/// The table layouts page, the revealer award and a player's country on the scores.
	/// </summary>
	[Collection("Game")]
	public class MiscTests {
		private readonly GameFixture fixture;
		private readonly GameSession session;
		private readonly App.Options.MainMenuScreen screens;
		private readonly Desktop desktop;

		public MiscTests(GameFixture fixture) {
			this.fixture = fixture;
			session = fixture.Session;
			screens = session.bvp();
			desktop = screens.GetOwnerDesktop();
		}

		[Fact]
		public void TableLayoutsPageListsTheShippedTablesAndUsesThePickedOne() {
			desktop.A(bK.aeM, null);
			fixture.Frames(2);
			LayoutsPage page = screens.N().c(false);
			Assert.Equal(10, page.ItemsList.GetEntryCount());
			page.ItemsList.A(3, 0, 0);
			page.A(page.ActionButton, null);
			Assert.Equal(3, session.Y().aFR.CurSetDesktop);
			desktop.A(App.Options.MainMenuScreen.StateMain, null);
			fixture.Frames(2);
		}

		private void Settle() {
			fixture.FramesWhile(() => session.Q().IsBusy(), 400);
			fixture.Frames(2);
		}

		[Fact]
		public void ATableauCardTurnedByAMoveCountsTowardsTheRevealerAward() {
			session.b().Misc.GamesPanelGameCode = GenClass.GameCode.KLON;
			GenClass gen = session.K();
			gen.o(gen.B(GenClass.GameCode.KLON));
			session.L().NewGame(1u);
			Settle();
			GenClass.GameState state = gen.CurrentGameState;
			foreach (CardGroup pile in state.aKE) {
				pile.V();
			}
			state.aKC.V();
			state.aKc.V();
			state.aKE.a(1).GetSlot(0).CopyFrom(new Card(Cards.Suit.Hearts, Cards.Rank.Two, false));
			state.aKE.a(1).GetSlot(1).CopyFrom(new Card(Cards.Suit.Spades, Cards.Rank.AceLow, true));
			state.aKE.a(1).c(2);
			gen.bp();
			gen.bA();
			object tracker = typeof(GameSession).GetMethod("O", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(session, null);
			object data = tracker.GetType().GetField("_fileData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tracker);
			data.GetType().GetField("NumTableauCardsRevealed").SetValue(data, 99L);
			AwardManager awards = (AwardManager)tracker.GetType().GetMethod("GetAwards").Invoke(tracker, null);
			Assert.NotEqual(AwardManager.Level.Bronze, awards.GetTaskById(new CacheKey("Revl")).Level2);

			gen.bQ();
			Settle();
			Assert.True(state.aKE.a(1).GetSlot(0).iX);
			Assert.Equal(AwardManager.Level.Bronze, awards.GetTaskById(new CacheKey("Revl")).Level2);
			session.L().ReturnToMenu(GameMenu.GameEventKind.ExitNotTutorial);
			fixture.Frames(2);
		}

		[Fact]
		public void APlayerWhoPickedNoCountryScoresUnderACountryOfTheFlags() {
			string start = session.a().A(true);
			screens.Menu().Play("NoCountry", null, desktop);
			fixture.Frames(2);
			session.K().CurrentGameState.aKb.AddedToStats = 0;
			session.B(false).F().GameScore = 500;
			session.B(false).F().GameTimeDeciSecs = 100;
			session.n().RecordGame(true, false, 500);
			session.K().CurrentGameState.aKb.AddedToStats = 0;
			Assert.True(session.F().aEx.FindIndexByCode(session.N().a(true).CountryCode) >= 0);
			screens.Menu().Play(start, null, desktop);
			fixture.Frames(2);
		}
	}
}

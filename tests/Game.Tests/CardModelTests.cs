using System.Collections.Generic;
using System.Linq;
using System.Text;
using CardsCore;
using Solitaire.Core;
using Xunit;
using Code = Solitaire.Core.GenClass.GameCode;

namespace Game.Tests {
	public class CardModelTests {
		internal static IEnumerable<CardGroup> Piles(GenClass.GameState s) {
			return new CardGroup[] { s.aKC, s.aKc }.Concat(s.aKF).Concat(s.aKd).Concat(s.aKe).Concat(s.aKE).Concat(s.aKD);
		}

		internal static string Layout(GenClass.GameState s) {
			StringBuilder text = new StringBuilder();
			foreach (CardGroup g in Piles(s)) {
				text.Append(g.Jk.UserData1).Append(':');
				for (int i = 0; i < g.f(); i++) {
					text.Append(g.A(i).iv).Append(g.A(i).f()).Append(g.A(i).iX ? "u " : "d ");
				}
			}
			return text.ToString();
		}

		private static GenClass Start(Code code, uint seed) {
			GenClass gen = new GenClass(null);
			gen.SelectGame(gen.B(code));
			gen.a(true, seed);
			return gen;
		}

		private static void Put(CardGroup g, Cards.Suit suit, Cards.Rank rank) {
			Card card = g.GetSlot(g.f());
			card.iv = suit;
			card.iW = rank;
			card.iX = true;
			g.c((short)(g.f() + 1));
		}

		/// <summary>Picks up the top card of one pile and drops it on another, as the cursor does.</summary>
		private static bool Move(GenClass gen, int from, int to) {
			gen.FH = (short)from;
			gen.Fh = (short)(gen.GetPile(gen.CurrentGameState, from).f() - 1);
			Assert.True(gen.Fc.aKI(0, true, 0));
			gen.FH = (short)to;
			return gen.Fc.aKI(0, false, 0);
		}

		[Theory]
		[InlineData(Code.KLON, 52)]
		[InlineData(Code.SPID, 104)]
		[InlineData(Code.PYRA, 52)]
		[InlineData(Code.FREE, 52)]
		public void DealFromSeedIsRepeatableAndValid(Code code, int cards) {
			GenClass gen = Start(code, 1234u);
			string first = Layout(gen.CurrentGameState);
			Assert.True(gen.ValidateGame("test"));
			Assert.Equal(cards, Piles(gen.CurrentGameState).Sum(g => g.f()));
			gen.a(true, 1234u);
			Assert.Equal(first, Layout(gen.CurrentGameState));
			gen.a(true, 1235u);
			Assert.NotEqual(first, Layout(gen.CurrentGameState));
			Assert.True(gen.ValidateGame("test"));
		}

		[Fact]
		public void KlondikeTakesALegalMoveAndRefusesIllegalOnes() {
			GenClass gen = Start(Code.KLON, 99u);
			GenClass.GameState s = gen.CurrentGameState;
			Put(s.aKE.a(3), Cards.Suit.Hearts, Cards.Rank.Six);
			Put(s.aKE.a(4), Cards.Suit.Clubs, Cards.Rank.Seven);
			Put(s.aKE.a(5), Cards.Suit.Diamonds, Cards.Rank.Seven);
			s.aKE.a(0).V();
			int below = s.aKE.a(3).f() - 2;
			s.aKE.a(3).A(below).iX = false;

			Assert.True(Move(gen, 203, 204));
			Assert.Equal(below + 1, s.aKE.a(3).f());
			Assert.True(s.aKE.a(3).A(below).iX);
			Assert.Equal(Cards.Rank.Six, s.aKE.a(4).C(false).iW);

			// Same colour, and a space only a King fills: the card goes back where it was.
			foreach (int target in new[] { 205, 200, 10 }) {
				int count = gen.GetPile(s, target).f();
				Assert.False(Move(gen, 204, target));
				Assert.Equal(count, gen.GetPile(s, target).f());
				Assert.Equal(Cards.Rank.Six, s.aKE.a(4).C(false).iW);
				Assert.True(s.aKG.B());
			}
		}

		[Fact]
		public void PyramidRemovesAnUncoveredPairOfThirteen() {
			GenClass gen = Start(Code.PYRA, 7u);
			GenClass.GameState s = gen.CurrentGameState;
			CardGroup six = s.aKD.a(21), seven = s.aKD.a(22), covered = s.aKD.a(15);
			six.V();
			seven.V();
			Put(six, Cards.Suit.Spades, Cards.Rank.Six);
			Put(seven, Cards.Suit.Hearts, Cards.Rank.Seven);
			int discarded = s.aKd.a(0).f();
			Assert.False(Move(gen, 622, 615));
			Assert.True(Move(gen, 621, 622));
			Assert.Equal(0, six.f() + seven.f());
			Assert.Equal(discarded + 2, s.aKd.a(0).f());
			Assert.Equal(1, covered.f());
		}

		[Fact]
		public void SavedGameReadsBackAsTheSamePosition() {
			GenClass gen = Start(Code.SPID, 21u);
			GenClass.LabeledText file = new GenClass.LabeledText();
			file.Text = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "model-" + System.Guid.NewGuid().ToString("N") + ".sav");
			Assert.True(gen.A(file, gen.CurrentGameState, true));
			GenClass other = new GenClass(null);
			other.SelectGame(other.B(Code.SPID));
			GenClass.GameState loaded = other.A(file, true, null, true, out bool ok);
			System.IO.File.Delete(file.Text);
			Assert.True(ok);
			Assert.Equal(Layout(gen.CurrentGameState), Layout(loaded));
			Assert.Equal(gen.CurrentGameState.aKb.ShuffleSeed, loaded.aKb.ShuffleSeed);
			Assert.Equal(104, loaded.aKb.TotalCards);
		}

		[Theory]
		[InlineData(Code.KLON)]
		[InlineData(Code.PYRA)]
		public void WonPositionIsDetected(Code code) {
			GenClass gen = Start(code, 3u);
			GenClass.GameState s = gen.CurrentGameState;
			Assert.False(gen.IsWon(s));
			foreach (CardGroup g in Piles(s)) {
				g.V();
			}
			for (int suit = 0; suit < 4; suit++) {
				for (int rank = 1; rank <= 13; rank++) {
					Put(s.aKd.a(code == Code.KLON ? suit : 0), (Cards.Suit)suit, (Cards.Rank)rank);
				}
			}
			Assert.True(gen.IsWon(s));
			Put(s.aKE.Concat(s.aKD).First(), Cards.Suit.Hearts, Cards.Rank.King);
			s.aKd.a(0).c((short)(s.aKd.a(0).f() - 1));
			Assert.False(gen.IsWon(s));
		}
	}

	[Collection("Game")]
	public class CardSessionTests {
		private readonly GameFixture fixture;

		public CardSessionTests(GameFixture fixture) {
			this.fixture = fixture;
		}

		/// <summary>Deals Klondike through the session's move controller, runs the test, then puts the menu's game back.</summary>
		private void WithKlondike(uint seed, System.Action<GenClass, GenClass.GameState, Cards> test) {
			GenClass gen = fixture.Session.K();
			int previous = gen.CurrentGame;
			GenClass.GameState saved = new GenClass.GameState(fixture.Session.g());
			gen.CopyGameState(saved, gen.CurrentGameState, false, true);
			try {
				gen.SelectGame(gen.B(Code.KLON));
				gen.a(true, seed);
				fixture.Session.g().f();
				test(gen, gen.CurrentGameState, fixture.Session.g());
			} finally {
				fixture.Session.g().f();
				gen.SelectGame(previous);
				gen.CopyGameState(gen.CurrentGameState, saved, false, true);
			}
		}

		[Fact]
		public void MoveControllerDealsAndMovesCardsThroughACardsBatch() {
			WithKlondike(11u, (gen, s, cards) => {
				Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, s.aKE.Select(g => (int)g.f()));
				Assert.True(s.aKE.All(g => g.C(false).iX && Enumerable.Range(0, g.f() - 1).All(i => !g.A(i).iX)));
				Assert.Equal(24, s.aKC.f());
				Core2.MoveController moves = fixture.Session.Q();
				moves.DealFromDeck(3, 1f);
				Assert.True(cards.H());
				moves.MoveTableauToColumn(3, 6, 0, 1f);
				cards.f();
				Assert.False(cards.H());
				Assert.Equal(21, s.aKC.f());
				Assert.Equal(3, s.aKc.f());
				Assert.Equal(4, s.aKE.a(6).f());
				Assert.Equal(3, s.aKd.a(0).f());
				Assert.True(s.aKd.a(0).C(false).iX);
				Assert.True(gen.ValidateGame("test"));
			});
		}

		[Fact]
		public void UndoRestoresThePreviousState() {
			for (uint seed = 1; ; seed++) {
				bool moved = false;
				WithKlondike(seed, (gen, s, cards) => {
					// A tableau top card that fits on another by the rules (or an Ace to a foundation).
					List<Card> tops = s.aKE.Select(g => g.C(false)).ToList();
					int from = tops.FindIndex(c => c.iW == Cards.Rank.AceLow || tops.Any(t => (int)t.iW == (int)c.iW + 1 && (int)t.iv % 2 != (int)c.iv % 2));
					if (from < 0) {
						return;
					}
					int to = tops[from].iW == Cards.Rank.AceLow ? 10 : 200 + tops.FindIndex(t => (int)t.iW == (int)tops[from].iW + 1 && (int)t.iv % 2 != (int)tops[from].iv % 2);
					string dealt = CardModelTests.Layout(s);
					gen.FH = (short)(200 + from);
					gen.Fh = (short)(s.aKE.a(from).f() - 1);
					Assert.True(gen.Fc.aKI(0, true, 0));
					gen.FH = (short)to;
					Assert.True(gen.Fc.aKI(0, false, 0));
					// Autoplay may follow the move, one batch after another.
					for (int i = 0; i < 60 && gen.Br(); i++) {
						cards.f();
					}
					string played = CardModelTests.Layout(s);
					Assert.NotEqual(dealt, played);
					for (int i = 0; i < 10 && gen.A(out bool single); i++) {
						gen.bG();
					}
					Assert.Equal(dealt, CardModelTests.Layout(s));
					gen.bg();
					Assert.NotEqual(dealt, CardModelTests.Layout(s));
					moved = true;
				});
				if (moved) {
					break;
				}
			}
		}
	}
}

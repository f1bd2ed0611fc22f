using System;
using System.Collections.Generic;
using System.Linq;
using CardsCore;
using Common;
using Microsoft.Xna.Framework;
using Solitaire.Core;
using Tutorials;
using Xunit;

namespace Game.Tests {
	/// <summary>
	/// Playing a game from the main menu, through the running program's input and session.
	/// </summary>
	[Collection("Game")]
	public class PlayTests : IDisposable {
		private readonly GameFixture fixture;
		private GameSession Session => fixture.Session;
		private GenClass Gen => Session.K();
		private GenClass.GameState State => Gen.CurrentGameState;

		public PlayTests(GameFixture fixture) {
			this.fixture = fixture;
		}

		public void Dispose() {
			if (Session.GetState() == GameSession.GameState.Playing) {
				Session.L().ReturnToMenu(GameMenu.GameEventKind.ExitNotTutorial);
			}
			Settle();
		}

		private void Send(Actor.StateKind kind, Vector2 pixel, bool down = false, InputCommand command = InputCommand.None) {
			Actor.State state = new Actor.State { Kind = kind, Position = pixel, Dashing = down, Target = command, Time = (float)fixture.Board.TotalAppTime };
			Session.A(ref state);
			fixture.Frames(1);
		}

		/// <summary>A press and release of the left button at a pixel, as the mouse sends them.</summary>
		private void Click(Vector2 pixel) {
			Send(Actor.StateKind.Located, pixel);
			Send(Actor.StateKind.Bullet, pixel, true);
			Send(Actor.StateKind.Bullet, pixel, false);
		}

		private void DoubleClick(Vector2 pixel) {
			Click(pixel);
			Click(pixel);
			Settle();
		}

		private void Drag(Vector2 from, Vector2 to) {
			fixture.Frames(25); // not a double click
			Send(Actor.StateKind.Located, from);
			Send(Actor.StateKind.Bullet, from, true);
			Send(Actor.StateKind.Located, (from + to) / 2f);
			Send(Actor.StateKind.Located, to);
			Send(Actor.StateKind.Bullet, to, false);
			Settle();
		}

		private Vector2 Pixel(Vector3 table) {
			Cards cards = Session.g();
			Vector4 clip = Vector4.Transform(new Vector4(table, 1f), cards.View * cards.Projection);
			var pp = fixture.Board.GraphicsDevice.PresentationParameters;
			return new Vector2((clip.X / clip.W + 1f) * 0.5f * pp.BackBufferWidth, (1f - clip.Y / clip.W) * 0.5f * pp.BackBufferHeight);
		}

		private Vector2 Pixel(CardGroup pile) => Pixel(pile.f() > 0 ? pile.GetSlotPosition(pile.f() - 1) : pile.Info.Pos);

		/// <summary>Pumps frames until no card moves.</summary>
		private void Settle() {
			fixture.FramesWhile(() => Session.Q().IsBusy(), 400);
			fixture.Frames(2);
		}

		private int Count(CardGroupList piles) {
			int n = 0;
			foreach (CardGroup g in piles) {
				n += g.f();
			}
			return n;
		}

		/// <summary>A button of the main menu (Play by default), clicked with the mouse.</summary>
		private void ClickButton(App.Pictures.MenuItem button = null) {
			// The main menu applies the game list's selection 0.3 s (wall clock) after it changes.
			System.Threading.Thread.Sleep(400);
			fixture.Frames(2);
			Session.b().Misc.GamesPanelGameCode = GenClass.GameCode.KLON;
			while (Session.D(false).IsInputSuppressed()) {
				fixture.Frames(1);
			}
			App.Pictures.MenuItem play = button ?? Session.GetRenderer().aSd;
			Vector2 scale = fixture.Board.Display.Scale;
			Click(new Vector2(play.Bounds.X + play.Bounds.W / 2f, play.Bounds.Y + play.Bounds.H / 2f) * scale);
			Settle();
		}

		[Fact]
		public void PlayDealsThenAMouseMoveIsUndoneAndRedone() {
			ClickButton();
			Assert.Equal(GameSession.GameState.Playing, Session.GetState());
			Assert.Equal(GenClass.GameCode.KLON, Gen.BL());
			Assert.Equal(28, Count(State.aKE) + Count(State.aKd));
			Assert.Equal(24, State.aKC.f());

			// A deal number with a move from one tableau pile to another.
			(CardGroup from, CardGroup to) move = default;
			for (uint seed = 1; move.from == null; seed++) {
				NewKlondike(seed);
				move = FindMove();
			}
			CardGroup other = State.aKE.a((move.to.Info.UserData1 - 199) % 7);
			int fromCount = move.from.f(), toCount = move.to.f(), otherCount = other.f();

			Drag(Pixel(move.from), Pixel(other));
			Assert.Equal((fromCount, otherCount), (move.from.f(), other.f()));
			Drag(Pixel(move.from), Pixel(move.to));
			Assert.Equal((fromCount - 1, toCount + 1), (move.from.f(), move.to.f()));
			Assert.True(move.from.f() == 0 || move.from.GetSlot(move.from.f() - 1).iX);

			Session.L().Undo();
			Settle();
			Assert.Equal((fromCount, toCount), (move.from.f(), move.to.f()));
			Session.L().Redo();
			Settle();
			Assert.Equal((fromCount - 1, toCount + 1), (move.from.f(), move.to.f()));
		}

		[Fact]
		public void AFoundationMoveAndItsUndoAreScoredByTheRules() {
			NewKlondike(1u);
			SetUpNearlyWon(2);
			DoubleClick(Pixel(State.aKE.a(0)));
			Assert.Equal(51, Count(State.aKd));
			AssertScore(51 * 50);
			int time = Session.B(false).F().GameTimeDeciSecs;
			Session.L().Undo();
			// The clock refreshes the time and the score once a second.
			fixture.Frames(60);
			Assert.Equal(50, Count(State.aKd));
			Assert.Equal(1, State.aKb.UndoNumNormals);
			Assert.True(Session.B(false).F().GameTimeDeciSecs >= time + 10);
			AssertScore(50 * 50 - 20);
		}

		/// <summary>Klondike chosen in the game list, and a deal of it by number from the game's menu.</summary>
		private void NewKlondike(uint seed) {
			Session.b().Misc.GamesPanelGameCode = GenClass.GameCode.KLON;
			Gen.o(Gen.B(GenClass.GameCode.KLON));
			Session.L().NewGame(seed);
			Settle();
		}

		/// <summary>Klondike's score: the foundation cards less a point a second, as the HUD shows it.</summary>
		private void AssertScore(int points) {
			int expected = points - Session.B(false).F().GameTimeDeciSecs / 10;
			Assert.Equal(expected, Session.B(false).F().GameScore);
			Assert.Equal(expected.ToString(), Session.N().GetScoreText().GetText());
		}

		[Fact]
		public void AutoplayWinsPlaysTheWinAndOpensTheGameOverPage() {
			NewKlondike(1u);
			SetUpNearlyWon(2);
			// With the hints on: a won normal game ends them, and records itself once.
			int errors = GameFixture.ErrorCount();
			Gen.bq();
			// The A key plays every card it can to the foundations.
			Send(Actor.StateKind.Kill, Vector2.Zero, false, (InputCommand)'A');
			Settle();
			Assert.True(State.aKB);
			Assert.Equal(errors, GameFixture.ErrorCount());
			Assert.False(Session.M().IsActive());
			Assert.True(Session.q().CanAnimateCards());
			Assert.Equal(App.Options.MainMenuScreen.StateGameOver, Session.D(false).h());
			int time = Session.B(false).F().GameTimeDeciSecs;
			AssertScore(52 * 50);
			App.Menus.GameOverScreen page = Session.bvp().Display();
			Assert.Contains(Session.B(false).F().GameScore.ToString(), page.aRa.Text);
			fixture.Frames(60);
			Assert.Equal(time, Session.B(false).F().GameTimeDeciSecs);

			ClickButton(page.aRc);
			Assert.Equal(GameSession.GameState.MainMenu, Session.GetState());
			Assert.False(Session.q().CanAnimateCards());
		}

		[Fact]
		public void BackToTheMenuSavesTheGameAndContinueRestoresIt() {
			NewKlondike(7u);
			Click(Pixel(State.aKC));
			Settle();
			string position = Position();
			Session.L().ReturnToMenu(GameMenu.GameEventKind.SettingChanged);
			Settle();
			// Choosing another game in the list lets go of the game in play.
			Gen.o(Gen.B(GenClass.GameCode.TWEN));
			Assert.NotEqual(position, Position());

			ClickButton(Session.GetRenderer().aSE);
			Assert.Equal(GameSession.GameState.Playing, Session.GetState());
			Assert.Equal(position, Position());
		}

		[Fact]
		public void NewGameInTheMenuAbandonsTheSavedGame() {
			NewKlondike(7u);
			Click(Pixel(State.aKC));
			Settle();
			Session.L().ReturnToMenu(GameMenu.GameEventKind.SettingChanged);
			Settle();
			Assert.True(Gen.a(false, true));
			ClickButton(Session.GetRenderer().aSe);
			Assert.Equal(1, State.aKb.AddedToStats);
			Assert.False(Gen.a(false, true));
			ClickButton(Session.GetRenderer().aSE);
			Assert.Equal(GameSession.GameState.MainMenu, Session.GetState());
		}

		[Fact]
		public void APlayerContinuesOnlyTheirOwnSavedGame() {
			string start = Session.a().A(true);
			App.Options.bk players = Session.bvp().Menu();
			App.Pictures.Desktop desktop = Session.bvp().GetOwnerDesktop();
			players.Play("Saver", "FR", desktop);
			Session.b().Misc.GamesPanelGameCode = GenClass.GameCode.KLON;
			players.Play(start, null, desktop);
			NewKlondike(7u);
			Click(Pixel(State.aKC));
			Settle();
			Session.L().ReturnToMenu(GameMenu.GameEventKind.SettingChanged);
			Settle();
			players.Play("Saver", null, desktop);
			fixture.Frames(2);
			Assert.Equal(GenClass.GameCode.KLON, Gen.BL());
			Assert.False(Gen.a(false, true));
			players.Play(start, null, desktop);
			fixture.Frames(2);
			Assert.True(Gen.a(false, true));
		}

		[Fact]
		public void ADealNumberDealsTheSameCardsEachTime() {
			Session.GetRenderer().ContinueSeededGame(12345u);
			Settle();
			string position = Position();
			Assert.Equal(12345u, Gen.F(false));
			Session.GetRenderer().ContinueSeededGame(12345u);
			Settle();
			Assert.Equal(position, Position());
		}

		private string Position() {
			string text = "";
			foreach (CardGroup pile in new List<CardGroup>(State.aKd) { State.aKC, State.aKc }.Concat(State.aKE)) {
				text += "|";
				for (int i = 0; i < pile.f(); i++) {
					text += pile.A(i) + " ";
				}
			}
			return text;
		}

		/// <summary>
		/// Every card on its foundation but the Kings of the first suits, one on each of the
		/// first tableau piles; the undo steps start from there.
		/// </summary>
		private void SetUpNearlyWon(int kings) {
			foreach (CardGroup pile in State.aKE) {
				pile.V();
			}
			State.aKC.V();
			State.aKc.V();
			for (int s = 0; s < 4; s++) {
				CardGroup foundation = State.aKd.a(s);
				int count = s < kings ? 12 : 13;
				for (int r = 0; r < count; r++) {
					foundation.GetSlot(r).CopyFrom(new Card((Cards.Suit)s, (Cards.Rank)(r + 1), true));
				}
				foundation.c((short)count);
				if (s < kings) {
					State.aKE.a(s).GetSlot(0).CopyFrom(new Card((Cards.Suit)s, Cards.Rank.King, true));
					State.aKE.a(s).c(1);
				}
			}
			Gen.bp();
			Gen.bA();
			Session.N().b();
		}

		/// <summary>A top card of the tableau that goes on another pile's top card: one lower, other colour.</summary>
		private (CardGroup, CardGroup) FindMove() {
			foreach (CardGroup from in State.aKE) {
				foreach (CardGroup to in State.aKE) {
					Card a = from.C(false), b = to.C(false);
					if (a != null && b != null && a.iX && b.iX && a.f() + 1 == b.f() && a.F() != b.F()) {
						return (from, to);
					}
				}
			}
			return (null, null);
		}
	}
}

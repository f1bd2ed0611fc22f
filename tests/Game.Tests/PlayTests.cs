using System;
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
			foreach (string f in System.IO.Directory.GetFiles(fixture.DataFolder, "*.log", System.IO.SearchOption.AllDirectories)) System.IO.File.Copy(f, "/tmp/play-test.log", true); // DBG
		}

		private void Send(Actor.StateKind kind, Vector2 pixel, bool down = false, InputCommand command = InputCommand.None) {
			Actor.State state = new Actor.State { Kind = kind, Position = pixel, Dashing = down, Target = command };
			Session.A(ref state);
			fixture.Frames(1);
		}

		private void Key(InputCommand command) => Send(Actor.StateKind.Kill, Vector2.Zero, false, command);

		/// <summary>A press and release of the left button at a pixel, as the mouse sends them.</summary>
		private void Click(Vector2 pixel) {
			Send(Actor.StateKind.Located, pixel);
			Send(Actor.StateKind.Bullet, pixel, true);
			Send(Actor.StateKind.Bullet, pixel, false);
		}

		private void Drag(Vector2 from, Vector2 to) {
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
			for (int i = 0; i < 400 && Session.Q().IsBusy(); i++) {
				fixture.Frames(1);
			}
			fixture.Frames(2);
		}

		private int Count(CardGroupList piles) {
			int n = 0;
			foreach (CardGroup g in piles) {
				n += g.f();
			}
			return n;
		}

		/// <summary>The Play button of the main menu, clicked with the mouse.</summary>
		private void ClickPlay() {
			// The main menu applies the game list's selection 0.3 s (wall clock) after it changes.
			System.Threading.Thread.Sleep(400);
			fixture.Frames(2);
			Session.b().Misc.GamesPanelGameCode = GenClass.GameCode.KLON;
			while (Session.D(false).IsInputSuppressed()) {
				fixture.Frames(1);
			}
			App.Pictures.MenuItem play = Session.GetRenderer().aSd;
			Vector2 scale = fixture.Board.Display.Scale;
			System.IO.File.WriteAllText("/tmp/play-dbg.txt", play.Bounds.X+","+play.Bounds.Y+","+play.Bounds.W+","+play.Bounds.H+" "+scale+" vis="+play.IsVisible()+" key="+Session.D(false).h()+" bb="+fixture.Board.GraphicsDevice.PresentationParameters.BackBufferWidth+"x"+fixture.Board.GraphicsDevice.PresentationParameters.BackBufferHeight); // DBG
			Click(new Vector2(play.Bounds.X + play.Bounds.W / 2f, play.Bounds.Y + play.Bounds.H / 2f) * scale);
			Settle();
		}

		[Fact]
		public void PlayDealsThenAMouseMoveIsUndoneAndRedone() {
			ClickPlay();
			Assert.True(GameSession.GameState.Playing == Session.GetState(), "page " + Session.D(false).h() + " " + System.IO.File.ReadAllText("/tmp/play-dbg.txt"));
			Assert.Equal(GenClass.GameCode.KLON, Gen.BL());
			Assert.Equal(28, Count(State.aKE) + Count(State.aKd));
			Assert.Equal(24, State.aKC.f());

			// A deal number with a move from one tableau pile to another.
			(CardGroup from, CardGroup to) move = default;
			for (uint seed = 1; move.from == null; seed++) {
				Session.L().NewGame(seed);
				Settle();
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

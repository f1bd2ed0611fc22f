using System.Collections.Generic;
using System.Reflection;
using CardsCore;
using Common;
using Microsoft.Xna.Framework;
using Solitaire.Core;
using Tutorials;
using Xunit;

namespace Game.Tests {
	/// <summary>
	/// What the game draws on its table: quads drawn while the cards are drawn go through the
	/// cards' camera.
	/// </summary>
	[Collection("Game")]
	public class DrawTests {
		private readonly GameFixture fixture;
		private GameSession Session => fixture.Session;

		public DrawTests(GameFixture fixture) {
			this.fixture = fixture;
		}

		[Fact]
		public void HintArrowsStartOverTheirCardsOnScreen() {
			GenClass gen = Session.K();
			int game = gen.FindGame("KLON", true);
			gen.SelectGame(game);
			Session.bvp().PageCache().StartGameSession(false, 7u, true, game);
			gen.bq();
			fixture.FramesWhile(() => Session.Q().d() || gen.Br() || Session.M().State != TutorialManager.TutorialState.Completed, 1000);
			List<TutorialPlanner.MoveHint> hints = (List<TutorialPlanner.MoveHint>)typeof(TutorialPlanner).GetField("moves", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Session.m());
			Assert.Contains(hints, h => h.FromCard != null && h.SegmentCount > 1);
			Cards cards = Session.g();
			Matrix camera = cards.View * cards.Projection;
			float halfCard = Session.H().aGZ / 2f;
			for (int i = 0; i < hints.Count; i++) {
				TutorialPlanner.MoveHint hint = hints[i];
				if (hint.FromCard == null) {
					continue;
				}
				cards.BeginRender();
				Session.m().DrawArrow(i);
				cards.EndRender();
				// Curved arrows are drawn from their points on the table, straight ones from a unit
				// quad placed by the arrow's matrix.
				Vector3 tail = hint.SegmentCount > 1 ? new Vector3((hint.ArrowSegments[0].Ends[0] + hint.ArrowSegments[0].Ends[1]) / 2f, 0f) : new Vector3(-0.5f, 0f, 0f);
				Vector2 drawn = OnScreen(tail, fixture.Board.Graphics.nH.Projection);
				Vector3 card = hint.FromCard.o();
				Vector2 over = OnScreen(card, camera);
				Assert.True(Vector2.Distance(drawn, over) < Vector2.Distance(over, OnScreen(card + new Vector3(0f, halfCard, 0f), camera)), "arrow " + i);
			}
			Assert.Null(fixture.Board.Graphics.Camera);
			Session.L().ReturnToMenu(GameMenu.GameEventKind.ExitNotTutorial);
			fixture.Frames(2);
		}

		[Fact]
		public void ReplayPointerIsDrawnAtTheRecordedCursor() {
			SavedGameList videos = new SavedGameList(Session);
			Assert.True(videos.Populate(ReplayPlayer.GameSource.Normal, false));
			ReplayPlayer player = Session.R();
			Assert.True(player.Setup(videos.EntryAt(0), ReplayPlayer.PlaybackOrigin.FromSave, null));
			fixture.Frames(30);
			Assert.Equal(1, player.GetPlayState());
			Cards cards = Session.g();
			cards.BeginRender();
			player.DrawOverlay();
			cards.EndRender();
			// The pointer's quad is placed round its tip, at the cursor on the table.
			Vector2 drawn = OnScreen(Vector3.Zero, fixture.Board.Graphics.nH.Projection);
			Assert.True(Vector2.Distance(OnScreen(Session.K().CursorPos, cards.View * cards.Projection), drawn) < 0.001f);
			Session.L().ReturnToMenu(GameMenu.GameEventKind.ExitNotTutorial);
			fixture.Frames(2);
		}

		/// <summary>
		/// The playable-moves glow drawn between the piles blends additively; the pages drawn
		/// after the cards must not, or the cards would show through them.
		/// </summary>
		[Fact]
		public void TheCardsGlowLeavesTheDefaultBlendForThePagesDrawnAfter() {
			Cards cards = Session.g();
			cards.BeginRender();
			Session.k().RefreshPlayableMoves(null);
			cards.EndRender();
			FieldInfo mode = typeof(ContentLoader).GetField("blendMode", BindingFlags.NonPublic | BindingFlags.Instance);
			Assert.Equal(ContentLoader.BlendMode.ModeDefault, mode.GetValue(fixture.Board.Graphics));
		}

		private static Vector2 OnScreen(Vector3 point, Matrix transform) {
			Vector4 clip = Vector4.Transform(new Vector4(point, 1f), transform);
			return new Vector2(clip.X / clip.W, clip.Y / clip.W);
		}
	}
}

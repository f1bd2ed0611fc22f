using Xunit;

namespace Game.Tests {
	[Collection("Game")]
	public class SmokeTests {
		private readonly GameFixture fixture;

		public SmokeTests(GameFixture fixture) {
			this.fixture = fixture;
		}

		[Fact]
		public void ProgramStartsOnTheMainMenu() {
			fixture.Frames(5);
			Assert.Equal(Tutorials.GameSession.GameState.MainMenu, fixture.Session.GetState());
		}
	}
}

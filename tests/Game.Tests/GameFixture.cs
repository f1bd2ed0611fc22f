using System;
using System.IO;
using System.Reflection;
using App.Options;
using Common;
using Tutorials;
using Xunit;

namespace Game.Tests {
	/// <summary>
	/// One real program for the tests that need it: the host window is started under Xvfb with a
	/// fresh data folder, runs one frame (start-up, content, main menu), and is then driven by
	/// the host's own frame pump.
	/// </summary>
	public sealed class GameFixture : IDisposable {
		public readonly string DataFolder;
		public readonly GameBoard Board;
		public readonly GameSession Session;

		public GameFixture() {
			DataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(DataFolder);
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", DataFolder);
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
			Environment.CurrentDirectory = AppContext.BaseDirectory;
			Board = new GameBoard(false, null, "Tests", Path.Combine(DataFolder, "Game"), false, new GameContext.bip(1280, 720), "", false);
			Board.RunOneFrame();
			Session = (GameSession)typeof(GameBoard).GetField("game", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Board);
			// A player who has played every game before: only a game's first play offers its tutorial.
			Solitaire.Core.GenClass gen = Session.K();
			int current = gen.CurrentGame;
			for (int game = 0; game < gen.GameCount; game++) {
				gen.SelectGame(game);
				Session.B(false).F().GameOptions.NumPlays = 1u;
			}
			gen.SelectGame(current);
		}

		/// <summary>
		/// Updates and draws frames of 20 ms, as the running program would.
		/// </summary>
		public void Frames(int count) {
			int ms = Board.W();
			for (int i = 0; i < count; i++) {
				Board.A(ms);
			}
			Board.a(ms);
		}

		/// <summary>
		/// Pumps single frames while busy holds, at most limit of them. A new deal waits 0.2 s of
		/// wall-clock time before its cards move, so each frame also lets a millisecond pass.
		/// </summary>
		public void FramesWhile(Func<bool> busy, int limit) {
			for (int i = 0; i < limit && busy(); i++) {
				System.Threading.Thread.Sleep(1);
				Frames(1);
			}
		}

		/// <summary>How many errors the log has taken so far.</summary>
		public static int ErrorCount() => (int)typeof(Log).GetField("errorCount", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

		public void Dispose() {
			Board.Dispose();
			try {
				Directory.Delete(DataFolder, true);
			} catch (IOException) {
			}
		}
	}

	[CollectionDefinition("Game")]
	public class GameCollection : ICollectionFixture<GameFixture> {
	}
}

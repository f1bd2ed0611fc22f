using System;
using System.IO;
using Common;
using Tutorials;

namespace App {
	/// <summary>
	/// Starts the game: the host window with its data folder under the user's home.
	/// </summary>
	public static class Program {
		[STAThread]
		public static void Main(string[] args) {
			string dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), GameConstants.GameFolderName);
			using (App.Options.GameBoard game = new App.Options.GameBoard(false, null, GameConstants.GameTitle, dataFolder, true, new GameContext.bip(1280, 720), string.Join(" ", args), false)) {
				game.Run();
			}
		}
	}
}

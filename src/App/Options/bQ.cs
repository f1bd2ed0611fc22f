using Common;

namespace App.Options
{
	/// <summary>
	/// Online account of the player, which the share service asks for. Signing in is an outside
	/// service, answered by its stand-in.
	/// </summary>
	public class bQ
	{
		private MainMenuScreen screens;
		private string appId;
		private FileStore store;

		public bQ(MainMenuScreen screens, string appId, FileStore store)
		{
			this.screens = screens;
			this.appId = appId;
			this.store = store;
		}

		/// <summary>Checked by the page registry: the manager needs its screens and its store.</summary>
		public bool A()
		{
			if (screens == null || store == null) {
				Log.e("Account manager not set up.");
				return false;
			}
			return true;
		}

		/// <summary>Asks the share service stand-in (stubs/ShareService) for the account.</summary>
		public bool IsSignedIn()
		{
			return ShareService.ShareClient.IsSignedIn();
		}
	}
}
